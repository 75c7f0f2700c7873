// Stand-in for the Skidmarks script: TrackScript only holds a field of this type.
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
}
