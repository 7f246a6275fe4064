/// <summary>
/// Callback signature for a failed key lookup, given the language code, the key and the scene name.
/// </summary>
public delegate void OnFailedGetKeyDelegate (string languageCode, string key, string sceneName);
