/*
 * Holds register path constants for the protection parameters, the two paths CreatePassword joins
 * to reach the protection level, and the password check used when changing a password.
 */
using System;
using DD.FM.Architecture;
using GUILibraryInterfaces.DialogBox;

namespace ATV32Protection
{
    public class ATV32ProtectionUtilities
    {
        #region parameters

        /// <summary>
        /// Each parameter has a value path and an mbAddress path; the address attribute gives the
        /// register used for reads and writes over the link.
        /// </summary>
        public const string _CODPath = "MDL#DeviceParameters|CFG#RAM|PRM#COD|ATB#Value";
        public const string _CODPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#COD|ATB#mbAddress";
        public const string _COD2Path = "MDL#DeviceParameters|CFG#RAM|PRM#COD2|ATB#Value";
        public const string _COD2PathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#COD2|ATB#mbAddress";
        public const string _KEYPath = "MDL#DeviceParameters|CFG#RAM|PRM#KEY|ATB#Value";
        public const string _KEYPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#KEY|ATB#mbAddress";
        public const string _ULRPath = "MDL#DeviceParameters|CFG#RAM|PRM#ULR|ATB#Value";
        public const string _ULRPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#ULR|ATB#mbAddress";
        public const string _DLRPath = "MDL#DeviceParameters|CFG#RAM|PRM#DLR|ATB#Value";
        public const string _DLRPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#DLR|ATB#mbAddress";
        public const string _SFTYPath = "MDL#DeviceParameters|CFG#RAM|PRM#SFTY|ATB#Value";
        public const string _SFTYPathAddress = "MDL#DeviceParameters|CFG#RAM|PRM#SFTY|ATB#mbAddress";
        public const string _CMIPath = "MDL#DeviceParameters|CFG#RAM|PRM#CMI|ATB#Value";
        public const string _CMIPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#CMI|ATB#mbAddress";

        #endregion

        #region Constants

        public const string _ErrorMsgCanNotReadToDevice = "{0}-{1} : can not read to the device";

        /// <summary>
        /// CreatePassword concatenates these two; the first ends with the separator, so a plain
        /// join gives a full path.
        /// </summary>
        public const string INFORMATION_PROVIDER_PATH = "ATV32#DEV#Drive#DeviceModule.CD.ParameterModel|";
        public const string LEVEL_VALUE_PATH = "MDL#DeviceParameters|CFG#DeviceProtection|PRM#DeviceProtectionPrm|ATB#Value";

        #endregion

        /// <summary>
        /// Try to convert password to UInt16 and chek if it is between 2 and 9999
        /// </summary>
        /// <param name="password">string password to be tested</param>
        /// <returns>true if and only if password belongs to the intervall [2, 9999]</returns>
        public static bool IsValidPassword(string password)
        {
            bool isValidPassword = true;

            // Null, empty or longer than four characters fails, so any accepted value is at most
            // 9999.
            if (String.IsNullOrEmpty(password) || password.Length > 4)
            {
                isValidPassword = false;
            }
            else
            {
                ushort passwordConverted;
                // UInt16.TryParse with the default integer style also accepts surrounding white
                // space or a leading sign within the four characters, e.g. "+12", which the digit
                // loop in ATV32ProtectionUnlock rejects; 0 and 1 still fail.
                if (UInt16.TryParse(password, out passwordConverted))
                {
                    if (passwordConverted <= 1)
                    {
                        isValidPassword = false;
                    }
                }
                else
                {
                    isValidPassword = false;
                }
            }

            return isValidPassword;
        }
    }
}
