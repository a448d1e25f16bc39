namespace ATV32Protection.Properties {
    using System.Resources;


    /// <summary>
    /// The strings of Resources.resx.
    /// </summary>
    internal class Resources {

        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("ATV32Protection.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string TITLE_CREATE_PASSWORD {
            get { return ResourceManager.GetString("TITLE_CREATE_PASSWORD"); }
        }

        internal static string PASSWORD_CREATE_SUCCESS {
            get { return ResourceManager.GetString("PASSWORD_CREATE_SUCCESS"); }
        }

        internal static string PASSWORD_CREATE_FAILED {
            get { return ResourceManager.GetString("PASSWORD_CREATE_FAILED"); }
        }

        internal static string TITLE_CHANGE_PASSWORD {
            get { return ResourceManager.GetString("TITLE_CHANGE_PASSWORD"); }
        }

        internal static string PASSWORD_MODIFICATION_SUCCESS {
            get { return ResourceManager.GetString("PASSWORD_MODIFICATION_SUCCESS"); }
        }

        internal static string PASSWORD_MODIFICATION_FAILED {
            get { return ResourceManager.GetString("PASSWORD_MODIFICATION_FAILED"); }
        }

        internal static string pswValueNotValidError {
            get { return ResourceManager.GetString("pswValueNotValidError"); }
        }
    }
}
