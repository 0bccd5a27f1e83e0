/*
 * Keeps one App42 client for the whole process in static fields that every caller shares.
 * initialize installs a certificate check, builds a ServiceAPI from the key pair, and then builds
 * the storage, custom code and timer services from it. It stores the database name last.
 * IsInitialized reports whether that sequence finished. rebuild and RunJavaCode both use api
 * directly, so they need a successful initialize first.
 */
using SimpleJSON;
using System.Net;
using System;
using Saga.Database.Entities;
using Saga.Security;

using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.user;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.customcode;
using com.shephertz.app42.paas.sdk.csharp.log;
using com.shephertz.app42.paas.sdk.csharp.timer;
using Saga.Utils;

namespace Saga
{
    public static class Cloud
    {
        static private ServiceAPI api = null;
        static public StorageService storageService = null;
        static public CustomCodeService codeService = null;
        static public LogService logService = null;
        static public TimerService timerService = null;
        /// <summary>
        /// initialize assigns this only after the services are built, so IsInitialized treats a
        /// non-null value as a finished setup.
        /// </summary>
        static private Saga.Security.SafeString SelectedDatabase;

        public static bool IsInitialized()
        {
            return api != null &&
                   storageService != null && 
                   codeService!=null &&
                   (string)SelectedDatabase!=null ;
        }


        public class UnsafeSecurityPolicy
        {
            /// <summary>
            /// Accepts a server certificate only when the TLS handshake reported no policy errors.
            /// </summary>
            public static bool Validator(object sender,
              System.Security.Cryptography.X509Certificates.X509Certificate certificate,
              System.Security.Cryptography.X509Certificates.X509Chain chain,
              System.Net.Security.SslPolicyErrors policyErrors)
            {
                return policyErrors == System.Net.Security.SslPolicyErrors.None;
            }

            public static void Instate()
            {
                // Sets the callback for every ServicePointManager connection in the process, not
                // only App42 ones.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = Validator;
            }
        }


        public static void initialize(string db, string apiKey, string secretKey)
        {
            UnsafeSecurityPolicy.Instate();

            // If the ServiceAPI constructor throws, the method logs the error and returns before
            // any service or database name is set, so after a failed first call IsInitialized
            // stays false.
            try
            {
                api = new com.shephertz.app42.paas.sdk.csharp.ServiceAPI(apiKey, secretKey);
            }
            catch (Exception ex)
            {
                Helper.LogError(ex.Message);
                return;
            }
            storageService = api.BuildStorageService();
            codeService = api.BuildCustomCodeService();
            timerService = api.BuildTimerService();
            
            SelectedDatabase = db;
        }

        public static void rebuild()
        {
            // Builds fresh service objects from the existing api; if initialize never succeeded,
            // api is null and this throws.
            storageService = api.BuildStorageService();
            codeService = api.BuildCustomCodeService();
            timerService = api.BuildTimerService();
        }


        public static void RunJavaCode(string name, JSONClass jsonBody, App42CallBack callBack)
        {
            // Builds and stores a new custom code service on every call, replacing the static one,
            // then runs the named code with jsonBody and hands the outcome to callBack.
            codeService = api.BuildCustomCodeService();
            codeService.RunJavaCode(name, jsonBody, callBack);
        }

    }
}
