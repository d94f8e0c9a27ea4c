namespace Peru
{
    /// <summary>
    /// URI of a local file. The engine takes it as the text that ToString gives.
    /// </summary>
    public class Uri : System.Uri
    {
        #region constructor
        public Uri(string sUri)
            : base(sUri)
        {
        }
        #endregion constructor
    }
}
