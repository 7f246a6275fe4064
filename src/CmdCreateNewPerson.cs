/*
 * Sends a newPerson request carrying a token, device id, name, gender, skin color and room, and on
 * reply saves the returned person token in NetworkController.PersonInfo and sets PersonTokenReady.
 */
using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class CreateNewPersonInfoView
{
    public string cmd;
    public CreateNewPersonInfo[] data = new CreateNewPersonInfo[0];
}

/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер о создании нового Игрока
/// Работает по аналогии с конструктором
/// </summary>
[System.Serializable]
public class CreateNewPersonInfo
{
    public string personToken;
}

public class CmdCreateNewPerson : CommandProcessor
{
    public string accountToken;
    public string personDeviceId;
    public string personName;
    public int personGender;
    public string personSkinColor;
    public int roomId;

    public override bool ProcessCommand(string str)
    {
        CreateNewPersonInfoView view = JsonUtility.FromJson<CreateNewPersonInfoView>(str);
        NetworkController NC = NetworkController.Instance;

        if (view != null)
        {
            foreach (CreateNewPersonInfo person in view.data)
            {
                // A null token in an entry is ignored; the last non-null one overwrites any
                // earlier value.
                if (person.personToken != null)
                {
                    NC.PersonInfo.token = person.personToken;
                }
            }
            // The flag follows the stored token, so an existing token from an earlier call also
            // raises it even when this reply held none.
            if (NC.PersonInfo.token != null)
            {
                NC.PersonTokenReady = true;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// The first argument fills accountToken, not a person token; the person token only arrives in
    /// the reply.
    /// </summary>
    public CmdCreateNewPerson Data(string token, string deviceId, string name, int gender, string skinColor, int room)
    {
        CommandName = "newPerson";
        accountToken = token;
        personDeviceId = deviceId;
        personName = name;
        personGender = gender;
        personSkinColor = skinColor;
        roomId = room;
        return this;
    }
}
