using UnityEngine;

// TODO issue 5: TrackProgress
public class TrackProgress : MonoBehaviour
{
	public string track;
}
