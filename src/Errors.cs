namespace ConfigEdit
{
    /// <summary>
    /// Messages shown in the error box. ConfigEdit adds the row number at the end of each.
    /// </summary>
    internal static class Errors
    {
        public const string PathAttributeNotFound = "Path attribute not found in configuration ";
        public const string PackagePrefixNotFound = "Path shorter than ten characters or not starting with \\Package in configuration ";
        public const string ValueTypeAttributeNotFound = "ValueType attribute not found in configuration ";
        public const string ConfiguredValueNodeNotFound = "ConfiguredValue node not found in configuration ";
        public const string ValueEmpty = "ConfiguredValue is empty in configuration ";
        public const string ConfigurationNotSaved = "Configuration with an empty Path or Value not saved, row ";
    }
}
