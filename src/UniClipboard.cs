/*
 * Static clipboard access: SetText and GetText both forward to one shared IBoard. The board is
 * created as an AndroidBoard on first use and reused for the rest of the run.
 */
using UnityEngine;

public class UniClipboard
{
    private static IBoard _board;
    private static IBoard board
    {
        get
        {
            if (_board == null)
            {
                _board = new AndroidBoard();
            }
            return _board;
        }
    }

    /// <summary>
    /// クリップボードにテキストを設定する
    /// </summary>
    /// <param name="str">設定するテキスト</param>
    public static void SetText(string str)
    {
        Debug.Log("SetText");
        board.SetText(str);
    }

    /// <summary>
    /// クリップボードのテキストを取得する
    /// </summary>
    public static string GetText()
    {
        return board.GetText();
    }
}
