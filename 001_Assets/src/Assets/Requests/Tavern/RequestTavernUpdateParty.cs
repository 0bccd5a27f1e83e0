/*
 * Builds and starts a server request that saves which units sit in the player's party. New stores
 * the player id and the unit-to-slot map, attaches the optional callbacks and starts the request
 * at once. send then turns the map into a JSON array and passes it, with the pid, to the custom
 * code call named requestTavernUpdateParty.
 */
using System.Collections.Generic;
using Saga.Security;
using static Saga.Cloud;
using Saga.Database.Entities;
using Saga.Utils;
using com.shephertz.app42.paas.sdk.csharp;
using Saga.Common;
using SimpleJSON;




public class RequestTavernUpdateParty : SagaRequest
	{
        protected SafeString playerId = (SafeString)string.Empty;
        protected Dictionary<string, Slots> units;

        public static RequestTavernUpdateParty New(string pid
            ,Dictionary<string, Slots> units
            ,RequestFinishedDelegate finished
            ,RequestStartedDelegate started = null)
        {
            RequestTavernUpdateParty request = new RequestTavernUpdateParty();
            request.playerId = pid;
            request.units = units;
            if (started != null)
            {
                request.OnRequestStarted += started;
            }
            if (finished != null)
            {
                request.OnRequestFinished += finished;
            }
            // Callbacks are attached before start, so an early start or finish event still reaches
            // them.
            request.start();
            return request;
        }

        public override void send()
            {
            
            JArray list = new JArray();
            foreach(KeyValuePair<string, Slots> u in units){
                var jobj = new JSONClass();
                jobj["unitId"] = u.Key;
                // The slot goes out as its ToString text, not as a number.
                jobj["slot"] = u.Value.ToString();
                list.Add(jobj);
            }

            JSONClass jClass = new JSONClass();
            jClass.Add("pid", playerId.ToString());
            jClass.Add("units", list);

                codeService.RunJavaCode("requestTavernUpdateParty", jClass, this);
            }


	}
