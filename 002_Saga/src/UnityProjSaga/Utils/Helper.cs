#define App42_1
#if !NO_App42 && !(UNITY_EDITOR && !App42_1)

using Saga.Utils;
using System.Text;


namespace Saga.Utils
{
    public sealed class Helper
    {
        /// <summary>
        /// Set a custom helper class
        /// </summary>
        /// <param name="aNewHelper">sef:=new HelperBase():inherit from HelperBase if you need custom logic</param>
        public static void setHelperClass(HelperBase aNewHelper)
        {
            helper = aNewHelper;
        }

        /// <summary>
        /// Log to Debuger.log
        /// </summary>
        /// <param name="text"></param>
        public static void Log(string text)
        {
            helper.Log(text);
        }

        /// <summary>
        /// Log error to the Debugger.logerror
        /// </summary>
        /// <param name="text"></param>
        public static void LogError(string text)
        {
            helper.LogError(text);
        }

        /// <summary>
        /// Log warning to the Debugger.logwarning
        /// </summary>
        /// <param name="text"></param>
        public static void LogWarning(string text)
        {
            helper.LogWarning(text);
        }


        public static string GetString(string key, string defaultValue = "")
        {
            return helper.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            helper.SetString(key, value);
        }

        public static void Load()
        {
            helper.Load();
        }

        public static void Save()
        {
            helper.Save();
        }

        /// <summary>
        /// Emty helper functions class
        /// </summary>
        public class HelperBase
        {
            public virtual void Log(string text)
            {
            }

            public virtual void LogError(string text)
            {
            }

            public virtual void LogWarning(string text)
            {
            }

            public virtual string GetString(string key, string defaultValue = "")
            {
                return "";
            }

            public virtual void SetString(string key, string value)
            {
            }

            public virtual void Load()
            {
            }

            public virtual void Save()
            {
            }
        }

        /// <summary>
        /// Active helper instance
        /// </summary>
        public static HelperBase helper = new HelperBase();

        
    }

}
#endif
