/*
 * Base for every Cmd class: a subclass sets CommandName in its Data method, CreateCommand wraps a
 * serialized object under that name, and ProcessCommand parses the reply.
 */
using UnityEngine;

public abstract class CommandProcessor 
{
    public enum ERROR_CODE
    {
        DATA_FAIL = -1,
        JSON_ERROR_REQUEST = -2,
        ACCOUNT_NOT_FOUND = -3,
        ACCOUNT_BANNED = -4,
        LOGIC_ERROR = -5
    }

    protected CommandProcessor()
    {
        
    }

    public virtual string CommandName { get; set; }

    /// <summary>
    /// The default accepts any reply by returning true.
    /// </summary>
    public virtual bool ProcessCommand(string str)
    {
        return true;
    }

    public virtual string CreateCommand(object serialObject)
    {
        string jsonObject = JsonUtility.ToJson(serialObject);
        // E.g. name getStats with {"a":1} gives {"getStats":{"a":1}} followed by a newline.
        jsonObject = "{\"" + CommandName + "\":" + jsonObject + "}" + '\n';
        return jsonObject;
    }
}
