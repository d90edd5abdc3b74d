/*
 * Hides the fail and win panels at start, then shows each panel on any frame its flag is set.
 * SetFail and SetWin set the flags; clearing a flag does not hide a panel that is already shown.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject FailPanel;
    public GameObject WinPanel;

    private bool fail;
    private bool win;

    void Start ()
    {
        FailPanel.SetActive(false);
        WinPanel.SetActive(false);
    }
	
	void Update ()
    {
        if (fail)
        {
            FailPanel.SetActive(true);
        }

        if (win)
        {
            WinPanel.SetActive(true);
        }
	}

    public void SetFail(bool f)
    {
        fail = f;
    }

    public void SetWin(bool w)
    {
        win = w;
    }
}
