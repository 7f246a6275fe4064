/*
 * Packs an object's position, rotation, facing direction, animation id, type and id into flat
 * fields for a changeLocation request, and treats any reply that parses as a success. Data must be
 * called before sending, since it sets CommandName along with every field.
 */
using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class ChangeLocationView
{
    public string cmd;
    public ObjectInfo[] data = new ObjectInfo[0];
}
/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер об изменении локации
/// Работает по аналогии с конструктором
/// </summary>
public class CmdChangeLocation : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public float posX;
    public float posY;
    public float posZ;
    /// <summary>
    /// Rotation is carried as the four raw quaternion components, not Euler angles; e.g. an
    /// identity rotation sends w 1 and x, y, z 0.
    /// </summary>
    public float quaternionW;
    public float quaternionX;
    public float quaternionY;
    public float quaternionZ;
    public float dirX;
    public float dirY;
    public float dirZ;
    public string animationID;
    public int objectType;
    public long objectID;

    /// <summary>
    /// Returns false only when the reply parses to null; the data entries change no client state.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        NetworkController NC = NetworkController.Instance;

        ChangeLocationView view = JsonUtility.FromJson<ChangeLocationView>(str);

        if (view != null)
        {
            foreach (ObjectInfo location in view.data)
            {
                long id = location.objectID;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns this so the call can be chained where the command is built.
    /// </summary>
    public CmdChangeLocation Data(string token, string deviceId, Vector3 position, Quaternion rotation, Vector3 direction, string animationID, int objectType, long objectID)
    {
        CommandName = "changeLocation";
        personToken = token;
        personDeviceId = deviceId;        
        posX = position.x;
        posY = position.y;
        posZ = position.z;
        quaternionW = rotation.w;
        quaternionX = rotation.x;
        quaternionY = rotation.y;
        quaternionZ = rotation.z;
        dirX = direction.x;
        dirY = direction.y;
        dirZ = direction.z;
        this.animationID = animationID;
        this.objectType = objectType;
        this.objectID = objectID;
        return this;
    }

    }
