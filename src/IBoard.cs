/*
 * A clipboard as UniClipboard uses it.
 */
public interface IBoard
{
    void SetText(string str);

    string GetText();
}
