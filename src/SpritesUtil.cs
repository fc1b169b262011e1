/*
 * Sets alpha on every listed sprite renderer and keeps its RGB; Color is a struct, so it is
 * copied, edited and reassigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpritesUtil : MonoBehaviour {

    static public void SetAlphaForSpritesInLayer(List<SpriteRenderer> spritesInLayer, float newAlpha) {
        for (int i = 0; i < spritesInLayer.Count; i++) {
            Color color = spritesInLayer[i].color;
            color.a = newAlpha;
            spritesInLayer[i].color = color;
        }
    }
}
