/*
 * Empty Unity component; it declares no fields or behavior of its own.
 */
using UnityEngine;

public class FinishIndicator : MonoBehaviour {

}
