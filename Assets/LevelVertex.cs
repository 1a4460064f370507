/*
 * Empty marker; LineGenerator uses its instances' transforms as line points.
 */
using UnityEngine;

public class LevelVertex : MonoBehaviour {

}
