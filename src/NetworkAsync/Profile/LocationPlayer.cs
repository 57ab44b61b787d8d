/*
 * Makes the most recently awakened component reachable through the static instance; Start is
 * empty.
 */
using UnityEngine;

namespace NetworkAsync.Profile
{
    public class LocationPlayer : MonoBehaviour
    {
        public static LocationPlayer instance;

        void Awake ()
        {
            instance = this;
        }

        void Start ()
        {

        }
    }
}
