/*
 * Declares the delegate for document action events and a contract that turns an object into a
 * string and parses it back.
 */
namespace CymeLor.Documents
{
    public delegate void DocumentActionEventHandler(object sender, DocumentActionEventArgs e);

    public interface IObjectFormatter
    {
        string ToString(object value);
        object Parse(string value);
    }
}
