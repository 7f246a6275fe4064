/*
 * On every enable, in edit mode too, sets a random rotation of 0 to maxAngles on each axis,
 * combined with the fixed multiAngle rotation.
 */
using UnityEngine;


[ExecuteInEditMode]  
public class RandomizeRotation : MonoBehaviour
{
   [SerializeField] Vector3 
      maxAngles,
      multiAngle;

   void OnEnable()
   {
      transform.rotation = Quaternion.Euler(
           UnityEngine.Random.Range(0 ,maxAngles.x),
           UnityEngine.Random.Range(0, maxAngles.y),
           UnityEngine.Random.Range(0, maxAngles.z)
          )*Quaternion.Euler(multiAngle.x,multiAngle.y,multiAngle.z);
   }
}
