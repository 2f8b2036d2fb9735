/*
 * Holds a multi-line free-text note edited in the Inspector.
 */
using UnityEngine;

public class NoteText : MonoBehaviour
{
	[TextArea(20,100)]
	public string Note;
}
