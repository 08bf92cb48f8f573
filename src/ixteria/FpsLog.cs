/*
 * Measures frames per second over windows of at least one real-time second, stores the result in a
 * static field read by getFps, and draws it at the bottom right of the screen while show is true.
 */
using UnityEngine;

namespace ixteria
{
	public class FpsLog : MonoBehaviour
	{
		void Awake ()
		{
		}

		void Start ()
		{
			m_LastUpdateShowTime = Time.realtimeSinceStartup;	
		}

		void Update ()
		{
			++m_FrameUpdate;

			if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime) {
				// For example, 61 frames over 1.02 seconds gives about 59.8.
				m_FPS = m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);

				m_FrameUpdate = 0;
				m_LastUpdateShowTime = Time.realtimeSinceStartup;
			}
		}

		void OnGUI ()
		{
			if (!show) {
				return;
			}

			GUIStyle style = new GUIStyle ();
			style.normal.textColor = new Color (255, 0, 0);
			style.fontSize = 25;

			GUI.Label (new Rect (Screen.width - 100, Screen.height - 50, 100, 100), "FPS: " + m_FPS, style);
		}

		public static float getFps(){
			return m_FPS;
		}

		private float m_LastUpdateShowTime = 0f;
		private int m_FrameUpdate = 0;
		private float m_UpdateShowDeltaTime = 1.0f;
		private static float m_FPS = 0f;

		public bool show = true;
	}
}
