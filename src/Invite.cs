/*
 * Holds two public strings, an invite id and an inviter name, with no behaviour.
 */
using UnityEngine;

public class Invite : MonoBehaviour {
    public string invite_id;
    public string inviter_name;
}
