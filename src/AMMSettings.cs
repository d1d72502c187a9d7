/*
 * Holds the version string as a compile-time constant and nothing else.
 */
using UnityEngine;
public class AMMSettings {

	public const string VERSION_NUMBER = "1.4";

}
