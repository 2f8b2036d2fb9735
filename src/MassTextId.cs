/*
 * Names a text by pack and text identifiers, resolves them to numeric indices through MassText on
 * first use, and caches the indices until CopyFrom changes the names.
 */
using UnityEngine;
using System;

[Serializable]
public class MassTextId {
	public string packId;
	public string textId;
	[NonSerialized]
	public int _packId;
	[NonSerialized]
	public int _textId;
	[NonSerialized]
	bool initialized = false;

	public void CopyFrom( MassTextId massText ) {
		if ( massText != null ) {
			initialized = false;
			packId = massText.packId;
			textId = massText.textId;
		}
	}

	public void CopyFrom( string copyPackId, string copyTextId ) {
		initialized = false;
		packId = copyPackId;
		textId = copyTextId;
	}

	public void Init() {
		if ( initialized ) {
			return;
		}
		// A negative index returns early and leaves initialized false, so the lookup is retried on
		// the next call.
		_packId = MassText.GetPackId( packId, true );
		if ( _packId < 0 ) {
			return;
		}
		_textId = MassText.GetTextId( _packId, textId, true );
		if ( _textId < 0 ) {
			return;
		}
		initialized = true;
	}

	public string Text() {
		Init();
		if ( IsValid() ) {
			return MassText.Text( _packId, _textId );
		} else {
			// An unresolved text is shown as "[pack]/[text]".
			return "[" + packId + "]/[" + textId + "]";
		}
	}

	public bool IsValid() {
		Init();
		return MassText.IsTextCorrect( _packId, _textId );
	}
}
