namespace ObneTra
{
    /// <summary>
    /// One value of a received text message: a boxed int or a string.
    /// </summary>
    public class TextProtocolData
    {
        public object mValue;

        public TextProtocolData(object value)
        {
            mValue = value;
        }
    }
}
