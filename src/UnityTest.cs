/*
 * On start, hides the scene's LogView object and wires the child logBtn button to toggle its
 * visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UnityTest : MonoBehaviour {
	GameObject log;

	// Use this for initialization
	void Start () {
		log = GameObject.Find("LogView");
		log.SetActive(false);
		transform.FindChild("logBtn").GetComponent<Button>().onClick.AddListener(

			()=>{
				log.SetActive(!log.activeSelf);
			});
	}
}
