// Stand-in for NativeShare: the share request is recorded via ServiceHost, no share sheet is shown.
using System.Collections.Generic;
using Stubs;

public class NativeShare
{
    private readonly List<string> _files = new List<string>();
    private string _subject;
    private string _text;

    public NativeShare AddFile(string filePath)
    {
        _files.Add(filePath);
        return this;
    }

    public NativeShare SetSubject(string subject)
    {
        _subject = subject;
        return this;
    }

    public NativeShare SetText(string text)
    {
        _text = text;
        return this;
    }

    public void Share() => ServiceHost.Record("share '" + _subject + "' '" + _text + "' files: " + string.Join(", ", _files));
}
