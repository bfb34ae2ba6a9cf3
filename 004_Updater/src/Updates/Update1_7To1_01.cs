/*
 * Finds DAL types through reflection and moves each store's database file from the name it has
 * with the encryption vector cleared to the name it has with its own vector. A first pass collects
 * the stores whose file exists under the cleared name and not yet under the new one. A second pass
 * loads each from the old file, saves under the new name and deletes the old file.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.LDSlim.DAL;
using System.Reflection;
using System.IO;

namespace Updater.Updates
{
    /// <summary>
    /// Special worker that finds all derived classes from BaseXMLDAL and updates
    /// their IV Encryption value if they share one with BaseXMLDAL
    /// </summary>
    public class Update1_7To1_01 : GARTATRO.LDSlim.Utils.IUpdateWorker
    {
        #region IUpdateWorker Members

        public bool DoUpdate()
        {
            Assembly dalAssembly = Assembly.GetAssembly(typeof(BaseXMLDAL));
            Dictionary<String, BaseXMLDAL> InitVectorMap = new Dictionary<string, BaseXMLDAL>();

            // Find all types that derive from BaseXMLDAL
            // and have createinstance with no parameters
            foreach (Type typ in dalAssembly.GetTypes())
            {
                // Only public classes whose direct base type's full name starts with this prefix,
                // ignoring case, qualify; deeper descendants are skipped.
                if (typ.IsClass && typ.IsPublic && typ.BaseType.FullName != null
                    && typ.BaseType.FullName.ToUpper().StartsWith("COM.QUABENOR.LDSLIM.DAL.GENERICALDAL"))
                {
                    MethodInfo meth = typ.GetMethod("CreateInstance", Type.EmptyTypes);

                    if (meth != null && meth.GetParameters().Length == 0)
                    {
                        BaseXMLDAL basis = (BaseXMLDAL)meth.Invoke(null, null);

                        basis.ForceDBReload = true;
                        byte[] FoundIV = basis.GetEncryptIV();
                        // DBName depends on the current vector, so clearing it here yields the old
                        // file name.
                        basis.SetEncryptIV(null);
                        string dbname = basis.DBName;

                        if (File.Exists(dbname) && FoundIV != null)
                        {
                            basis.SetEncryptIV(FoundIV);
                            if (!File.Exists(basis.DBName))
                            {
                                // Add throws if two types report the same old file name.
                                InitVectorMap.Add(dbname, basis);
                            }
                        }
                    }
                }
            }

            foreach (KeyValuePair<string,BaseXMLDAL> kvp in InitVectorMap)
            {
                string old_name = kvp.Key;
                BaseXMLDAL basis = kvp.Value;

                byte[] FoundIV = basis.GetEncryptIV();
                basis.SetEncryptIV(null);
                // Loading with the vector cleared reads the old file; restoring it first makes
                // SaveDB write the new file before the old one is deleted.
                basis.LoadDB();
                basis.SetEncryptIV(FoundIV);
                basis.SaveDB();

                File.Delete(old_name);
            }
            return true;
        }

        #endregion
    }
}
