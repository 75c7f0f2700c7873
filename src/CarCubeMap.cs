using UnityEngine;

// TODO issue 7: CarCubeMap
public class CarCubeMap : MonoBehaviour
{
}
