/*
 * Static wrapper over the framework SoundManager that adds on/off switches for effects and
 * background music. The manager is fetched once when the class is first used, so it must already
 * be registered with AppFacade by then. The switches are checked only when playback starts.
 */
using UnityEngine;
using LuaFramework;

namespace ixteria
{
    public class TTSoundManager : MonoBehaviour
    {

		private static LuaFramework.SoundManager _soundMgr = AppFacade.Instance.GetManager<LuaFramework.SoundManager>("SoundManager");


		private static bool bSoundEffectIsOn = true;
		private static bool bBgMusicIsOn = true;

        // Use this for initialization
        void Start()
        {

        }

        public static void PlaySoundEffect(string filePath)
        {
			// Turning effects off does not stop sounds already playing.
			if( bSoundEffectIsOn == true )
				_soundMgr.Play( _soundMgr.LoadAudioClip( filePath ), new Vector3(0,0,0) );

			

        }

		public static void SetPitch(float speed)
		{
			_soundMgr.SetPitch( speed );
		}

        public static void PlayBgMusic(string filePath)
        {
            // Stops the current track first, so with music switched off the call leaves silence.
            stopBgMusic();
			if( bBgMusicIsOn == true )
                _soundMgr.PlayBacksound( filePath, true );
        }

        public static void stopBgMusic()
        {
            _soundMgr.PlayBacksound(string.Empty, false );
        }

        public static void setBackSoundVolume(float value)
        {
            _soundMgr.setBackSoundVolume( value );
        }

        public static void setBgMusicIsOn(bool bValue)
        {
            bBgMusicIsOn = bValue;
        }

        public static void setSoundEffectIsOn(bool bValue)
        {
            bSoundEffectIsOn = bValue;
        }


    }
}
