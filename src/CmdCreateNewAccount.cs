/*
 * Sends a newAccount request with the account's name, login, password, e-mail, phone, uid, money
 * and device id, then stores the returned account token on NetworkController and raises its
 * AccountTokenReady flag.
 */
using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class CreateNewAccountInfoView
{
    public string cmd;
    public CreateNewAccountInfo[] data = new CreateNewAccountInfo[0];
}

/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер о создании нового аккаунта Игрока
/// Работает по аналогии с конструктором
/// Создаём Игрока и выделяем ему Токен
/// </summary>
[System.Serializable]
public class CreateNewAccountInfo
{
    public string accountToken;
}

internal class CmdCreateNewAccount : CommandProcessor
{
    public string accountName;
    public string accountLogin;
    public string accountPassword;
    public string accountEMail;
    public string accountPhone;
    public string accountUid;
    public float money;
    public string accountDeviceId;

    public override bool ProcessCommand(string str)
    {
        CreateNewAccountInfoView view = JsonUtility.FromJson<CreateNewAccountInfoView>(str);
        NetworkController NC = NetworkController.Instance;

        if (view != null)
        {
            // Null tokens are skipped, so if several entries carry one the last non-null token
            // wins; with none the stored token is left as it was.
            foreach (CreateNewAccountInfo account in view.data)
            {
                if (account.accountToken != null)
                {
                    NC.AccountInfo.token = account.accountToken;
                }
            }
            // Checks the stored token, not the reply, so the flag is also raised when the reply
            // had no token but one was already held from before.
            if (NC.AccountInfo.token != null)
            {
                NC.AccountTokenReady = true;
            }
            return true;
        }
        // Only a reply that parses to null returns false; the ready flag is then left untouched.
        return false;
    }

    public CmdCreateNewAccount Data(string accName, string accLogin, string accPassword, string accEMail, string accPhone, string accUid, float accMoney, string accDeviceId)
    {
        CommandName = "newAccount";
        accountName = accName;
        accountLogin = accLogin;
        accountPassword = accPassword;
        accountEMail = accEMail;
        accountPhone = accPhone;
        accountUid = accUid;
        money = accMoney;
        accountDeviceId = accDeviceId;
        return this;
    }

}
