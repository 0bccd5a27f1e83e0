/*
 * Holds a node whose Sync always fires OnFailed, together with static helpers for profile data.
 * These are a DbBase-derived profile type filled by parsing a response string, and a builder for a
 * user picture path.
 */
using Saga;
using Saga.Database;
using System.ComponentModel;
using System;

namespace flowgraph.nodes.facebook
{
	[FlowgraphNode("Facebook.GetUserInfo"), FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("OnSuccess", AnchorType.Event), FlowgraphOutput("OnFailed", AnchorType.Event)]
	[System.Serializable]
	public class GetUserInfo : Node
	{
		public string scope;
    	public void Sync()
    	{
			SyncVia("OnFailed");
    	}

        [TypeConverter(typeof(JSONClassConverter<FacebookProfile>))]
        public class FacebookProfile: DbBase
        {
            public FacebookProfile() : base() { }

            [Db("first_name")]
            public string FirstName { get; set; }
        }

        public static FacebookProfile DeserializeJSONProfile(string response)
        {
            var rententionProfile = new FacebookProfile();
            rententionProfile.Parse(response);
            return rententionProfile;
        }

        public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
        {
            string url = string.Format("/{0}/picture", facebookID);

            string q = width != null ? "&width=" + width : string.Empty;
            q += height != null ? "&height=" + height : string.Empty;
            q += type != null ? "&type=" + type : string.Empty;
            // Because redirect=false is always appended, q is never empty, so the query part is
            // always attached.
            q += "&redirect=false";

            if (q != string.Empty)
            {
                // For example, id 42 with width 50 gives /42/picture?g&width=50&redirect=false.
                url += ("?g" + q);
            }

            return url;
        }
    }
}
