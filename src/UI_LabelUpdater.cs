using UnityEngine;
using UnityEngine.UI;

public class UI_LabelUpdater : MonoBehaviour
{
    public string dataKey;
    public string defaultString;

    private Text myLabel;

    // Use this for initialization
    void Start ()
    {
        myLabel = GetComponent<Text>();

        UIScreenManager.Instance().SubscribeToDataUpdate(DataUpdated, dataKey);
    }

    private void DataUpdated(string key, object value)
    {
        if (key == dataKey)
        {
            if (!string.IsNullOrEmpty(defaultString))
            {
                string t = string.Format(defaultString, value);
                myLabel.text = t;
            }
            else
            {
                myLabel.text = string.Empty + value;
            }
        }
    }
}
