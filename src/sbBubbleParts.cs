/*
 * Holds a creature's sprite renderers; BodyPart values index into parts when sbBubbleColor paints
 * them.
 */
using UnityEngine;

public class sbBubbleParts : MonoBehaviour
{
    public enum BodyPart
    {
        bodyIn,
        bodyOut,
        eye,
        mouth,
        headDetails,
        skinDetails,
        bodyOutline,
        shadow,
        mouthOutline,
        teeth,
    }

    public SpriteRenderer[] parts;
}
