namespace ObneTra
{
    /// <summary>
    /// One entry of the resource version list: the file's path relative to the resource root and
    /// its MD5 as uppercase hex.
    /// </summary>
    public struct sResStruct
    {
        public string name;
        public string md5;
    }
}
