/*
 * Bridges the native JPush SDK and Lua game code in Unity. Start sets up the SDK with this
 * GameObject's name, and the SDK calls back into recvNotification and openNotification. Those
 * callbacks forward the message to Lua only after Initiate has supplied a plugin table. Outside
 * the editor, pausing sets push tags from Lua settings, and resuming restores push and resets the
 * tags three seconds later.
 */
using UnityEngine;
using JPush;
using ixteria;
using LuaInterface;
using LuaFramework;

namespace JPush
{
	public class JPushBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Set by Initiate; while it is null, incoming notifications are dropped.
		/// </summary>
		LuaTable jpush_;

		void Start()
		{
			JPushBinding.setDebug (false);
			// The GameObject name is what the SDK uses to route its callbacks to this object.
			JPushBinding.initJPush (this.gameObject.name, string.Empty);	//游戏物体名字
		}

		public void Initiate(LuaTable plugin)
		{
			jpush_ = plugin;
		}

		public void stopJPush ()
		{
			JPushBinding.stopJPush () ;
		}

		public void resumeJPush ()
		{
			JPushBinding.resumeJPush () ;
		}

		/// <summary>
		/// 推送对象进行注册
		/// </summary>
		/// <param name="alias">别名</param>
		public void SetAlias(string alias)
		{
			JPushBinding.setAlias (alias) ;
		}

		/// <summary>
		/// 推送对象设置标签
		/// </summary>
		/// <param name="tags">标签列表</param>
		public void SetTags(string tags)
		{
			JPushBinding.setTags (tags) ;
		}

		/// <summary>
		/// 获取极光推送的 registration ID
		/// </summary>
		/// <returns>注册ID</returns>
		public string GetRegisterId()
		{
			return JPushBinding.getRegistrationId () ;
		}

		/// <summary>
		/// 当接受到极光消息时
		/// </summary>
		void recvNotification(string msg)
		{
			if(null != jpush_)
			{
				// The Lua function is looked up on every message, so replacing it in the table
				// takes effect at once.
				LuaFunction recvNotification = jpush_["recvNotification"] as LuaFunction;
				recvNotification.Call(msg);
				ixteria.TTSoundManager.PlaySoundEffect("audios/attack_ToAttack_2");
			}
		}

		void openNotification(string msg)
		{
			if(null != jpush_)
			{
				LuaFunction openNotification = jpush_["openNotification"] as LuaFunction;
				openNotification.Call(msg);
			}
		}


		//pause control starts
		void OnApplicationPause(bool isPause)  
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				if(isPause)
				{ 
					setJpush();
					MyLogView.AddLog ("游戏暂停 一切停止");
				}
				else
				{  	
					// Invoke finds the method by its name string, so renaming resetJpush breaks
					// this delay silently.
					Invoke("resetJpush",3f);
					MyLogView.AddLog ("游戏开始  万物生机");
				}
			}
		}

		private void resetJpush()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) 
			{	
				
				resumeJPush();
				
				SetTags("none");
				SetTags("none");
				
			}
		}
		
		private void setJpush()
		{
			MyLogView.AddLog("屏蔽push信息");
			LuaManager lua = AppFacade.Instance.GetManager<LuaManager> ("LuaManager");

			if(lua.Lua!=null){
				// If GetPushTags returns nil, the tags fall back to "event,notice".
				LuaTable settings = lua.CallFunction("require", "ui.settings")[0] as LuaTable;
				var func=settings["GetPushTags"] as LuaFunction;
				string tag=func.Call(null)[0] as string;
				if(tag != null)
					{
						MyLogView.AddLog(tag);
						SetTags(tag);
					}
					else
					{
						SetTags("event,notice");
					}
			}
			else
			{
				// With no Lua state, the tags are cleared with an empty string.
				SetTags(string.Empty);
			}
		}
	
		//pause control ends
	}
}
