/*
 * Declares a single public integer Score and has no behaviour of its own.
 */
using UnityEngine;

public class GoldenKancha : MonoBehaviour {

    public int Score;
}
