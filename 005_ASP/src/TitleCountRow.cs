/// <summary>
/// Plain data row holding a title and a count kept both as display text and as an integer; nothing
/// keeps the two count forms consistent.
/// </summary>
public class TitleCountRow
{
    private string _title = "";
    public string Title
    {
        get
        {
            return _title;
        }

        set
        {
            _title = value;
        }
    }

    private string _countString = "";
    public string CountString
    {
        get
        {
            return _countString;
        }

        set
        {
            _countString = value;
        }
    }

    private int _count = 0;
    public int Count
    {
        get
        {
            return _count;
        }

        set
        {
            _count = value;
        }
    }

    /// <summary>
    /// Stores the arguments as given, so a null title or countString replaces the empty-string
    /// defaults.
    /// </summary>
    public TitleCountRow(string title, string countString, int count)
    {
        _title = title;
        _countString = countString;
        _count = count;
    }
}
