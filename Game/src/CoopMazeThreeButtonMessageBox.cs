/*
 * Three-button dialog: left returns 2, middle returns 1, right cancels.
 */
using UnityEngine;

public class CoopMazeThreeButtonMessageBox : UIMessageBox
{
    public StringIDLabel labelTitle;

    void OnClickLeft()
    {
        Return(2);
    }

    void OnClickMiddle()
    {
        Return(1);
    }

    void OnClickRight()
    {
        Cancel();
    }
}
