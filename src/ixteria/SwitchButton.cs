/*
 * A two-state toggle shows on and text_on and hides off and text_off, or the reverse, according to
 * a private flag. onClickOver flips the flag, setIsOn sets it and updates the visuals, and isOn
 * reports it. The flag starts false, but the visuals are not touched until setIsOn is first
 * called.
 */
using UnityEngine;

namespace ixteria
{
	public class SwitchButton : MonoBehaviour {
	        public GameObject on = null;
	        public GameObject off = null;
	        public GameObject text_on = null;
	        public GameObject text_off = null;
	
	        private bool bIsOn = false;
	
	        void Start() {
	            Debug.Log("switch start");
	        }
	
	        // Update is called once per frame
	        void Update() {
	        }
	
	        public void onClickOver() {
	            setIsOn(!bIsOn);
	        }
	
	        public void setIsOn(bool bValue) {
	            // All four object fields must be assigned, or the SetActive calls below fail on
	            // null.
	            bIsOn = bValue;
	
	            if (bIsOn == true) {
	                on.gameObject.SetActive(true);
	                off.gameObject.SetActive(false);
	                text_on.gameObject.SetActive(true);
	                text_off.gameObject.SetActive(false);
	            }
	            else {
	                on.gameObject.SetActive(false);
	                off.gameObject.SetActive(true);
	                text_on.gameObject.SetActive(false);
	                text_off.gameObject.SetActive(true);
	            }
	        }
	
	        public bool isOn() {
	            return bIsOn;
	        }
	    }
}
