using UnityEngine;

/// <summary>
/// On the main scene: starts the game.
/// </summary>
public class Main : MonoBehaviour {
    void Start() {
        AppFacade.Instance.StartUp();
    }
}
