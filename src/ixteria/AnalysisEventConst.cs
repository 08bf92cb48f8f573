/*
 * Holds event name strings as constants; each value matches its constant name except the share,
 * invite and newbee ones, which add a _Suc suffix.
 */
using UnityEngine;

namespace ixteria
{
    public class AnalysisEventConst {
		public const string EVENT_Login = "EVENT_Login";
		public const string EVENT_Unzip = "EVENT_Unzip";
		public const string EVENT_Upgrade = "EVENT_Upgrade";
		public const string EVNET_Free_Stamina = "EVNET_Free_Stamina";
		public const string EVNET_Share = "EVNET_Share_Suc";
		public const string EVNET_Invite = "EVNET_Invite_Suc";
		public const string EVNET_Newbee = "EVNET_Newbee_Suc";
	}
}
