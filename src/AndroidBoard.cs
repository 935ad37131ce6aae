/*
 * Implements IBoard by calling the static Java methods setText and getText through JNI, using a
 * class handle created once per instance.
 */
using UnityEngine;

internal class AndroidBoard : IBoard
{
    AndroidJavaClass cb;
	public AndroidBoard()
	{
		cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");
	}

    public void SetText(string str)
    {
        Debug.Log("Set Text At AndroidBoard: " + str);
        cb.CallStatic("setText", str);
		
    }

    public string GetText()
    {
		return cb.CallStatic<string>("getText");
    }
}
