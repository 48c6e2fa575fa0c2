/*
 * Empty component: Start and Update have no bodies, so attaching it adds no behavior.
 */
using UnityEngine;

public class BossMap : MonoBehaviour {
    private void Start() {
        
    }

    private void Update() {
        
    }
}
