/*
 * Bool kept in ObscuredPrefs under the key SaveKeyName. It is read and written on every call, with
 * no cached copy.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class BoolSaver
{
    public string SaveKeyName;

    public bool GetValue()
    {
        return ObscuredPrefs.GetBool(SaveKeyName);
    }

    public void SetValue(bool value)
    {
        ObscuredPrefs.SetBool(SaveKeyName, value);
    }
}
