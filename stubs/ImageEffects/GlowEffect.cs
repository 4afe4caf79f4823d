// Stands in for the glow image effect: keeps its tint; nothing is drawn here.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
    public Color glowTint = Color.white;
}
