/*
 * Base for scroll items, with an identifier that only subclasses can set.
 */
using UnityEngine;

public abstract class SelectableScript : MonoBehaviour {
	private string _identifier;

	public string identifier {
		get {
			return _identifier;
		}
		protected set {
			_identifier = value;
		}
	}

	public abstract string ButtonCaptionText();

	public abstract void Select();

}
