// Stand-in for iVidCapPro (an iOS video capture plug-in): a type the code holds, nothing more.
using UnityEngine;

public class iVidCapPro : MonoBehaviour { }
