/*
 * Declares an empty subclass of Singleton that names itself as the type argument; all of its
 * behavior comes from that base.
 */
using UnityEngine;

public class GameControllerSingleton : Singleton<GameControllerSingleton> {

}
