using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Reads the resource version list ("resEdition"): one file a line, "name\tmd5", where name is
    /// the path under the resource root (e.g. "settings/maps.unity3D") and md5 the file's MD5 in
    /// hex. No header line; '\r' and '"' are dropped and empty lines skipped.
    /// </summary>
    public class ResEdition
    {
        private static ResEdition m_self = null;
        public static ResEdition Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new ResEdition();
                }
                return m_self;
            }
        }

        /// <summary>
        /// The MD5 is kept uppercase, since InitStartGameUI compares it with an uppercase hash.
        /// </summary>
        public List<sResStruct> InitEditionInfoEx(string szText)
        {
            List<sResStruct> lstRes = new List<sResStruct>();
            string[] lines = szText.Replace("\r", string.Empty).Replace("\"", string.Empty).Split('\n');
            foreach (string line in lines)
            {
                if (line == string.Empty)
                {
                    continue;
                }

                string[] blocks = line.Split('\t');
                sResStruct res = new sResStruct();
                res.name = blocks[0];
                res.md5 = blocks[1].ToUpper();
                lstRes.Add(res);
            }
            return lstRes;
        }
    }
}
