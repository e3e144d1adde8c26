namespace System.Windows.Data
{
    /// <summary>For the tests only: CommBusiness.Provider (the language texts LangHelper reads) has this WPF type.</summary>
    public class XmlDataProvider
    {
        public System.Xml.XmlDocument Document { get; set; }
    }
}
