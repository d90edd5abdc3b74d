/*
 * Shows in the attached Text the value that UIScreenManager publishes for dataKey, subscribing
 * once in Start.
 */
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
            // With defaultString "Score: {0}" and value 5 the label reads "Score: 5"; otherwise
            // the value is concatenated, so null shows empty.
            if (!string.IsNullOrEmpty(defaultString))
            {
                myLabel.text = string.Format(defaultString, value);
            }
            else
            {
                myLabel.text = string.Empty + value;
            }
        }
    }
}
