/*
 * Enum of three action kinds: send, ask for, and turn.
 */
using UnityEngine;

namespace Facebook.Unity
{
    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }
}
