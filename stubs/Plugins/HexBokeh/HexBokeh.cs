// Stand-in for the HexBokeh camera effect: a component that only keeps its enabled state.
using UnityEngine;

public class HexBokeh : MonoBehaviour { }
