/*
 * Each frame, in edit mode too, sets this object's rotation by the chosen mode: EulerAngle applies
 * the offset angles directly, and LookTo points its forward axis along the direction from the
 * target to this object.
 */
using UnityEngine;

[ExecuteInEditMode]  
public class QuaternionTest : MonoBehaviour
{
   [SerializeField] Vector3 offset;
   [SerializeField] Quaternion quater;
   [SerializeField] Transform target;

   [SerializeField] QaternionMode mode;

   void Update()
   {

      switch (mode)
      {
          case QaternionMode.EulerAngle:
              Angle(); break;
           case QaternionMode.LookTo:
              LookTo(); break;
        case QaternionMode.Quater:
              LookTo(); break;

      }
   }

   void LookTo()
   {
      transform.rotation = Quaternion.LookRotation(
          transform.position - target.position, Vector3.up );
   }

   void Angle()
   {
      transform.rotation = Quaternion.Euler(offset);
   }

   void Quater()
   {
      transform.rotation = Quaternion.Euler(offset);
   }

   enum QaternionMode
   {
      LookTo,
      EulerAngle,
      Quater
   }
}
