// Stand-in for BlurEffect (Unity's standard image effect): a type the code holds, nothing more.
using UnityEngine;

public class BlurEffect : MonoBehaviour { }
