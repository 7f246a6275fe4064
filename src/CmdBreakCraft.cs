using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class BreakCraftView
{
    public string cmd;
    public ItemDataInfo[] data = new ItemDataInfo[0];
}
/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер
/// Работает по аналогии с конструктором
/// </summary>
public class CmdBreakCraft : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    /// <summary>
    /// A reply without a data array keeps the view's empty one; this method only returns false for
    /// a null view.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        BreakCraftView view = JsonUtility.FromJson<BreakCraftView>(str);

        if (view != null)
        {
            NetworkController NC = NetworkController.Instance;

            List<ItemDataInfo> list = new List<ItemDataInfo>();

            list.AddRange(view.data);

            // Clears the old list before replacing it, so anyone holding the previous reference
            // sees it empty.
            NC.BreakCraftItems.Clear();

            NC.BreakCraftItems = list;

            // Raised only after the list is set, so a reader polling this flag sees complete data.
            NC.ReadyToBreakCraft = true;

            return true;
        }
        return false;
    }

    public CmdBreakCraft Data(string token, string deviceId)
    {
        CommandName = "breakCraft";
        personToken = token;
        personDeviceId = deviceId;
        return this;
    }

}
