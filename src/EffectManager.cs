using UnityEngine;

public class EffectManager : Singleton<EffectManager>
{
    /// <summary>
    /// Play an effect and returns it so that the caller can manage it (in case he wants to).
    /// </summary>
    /// <returns>The efffect.</returns>
    /// <param name="particleIdToPlay">Particle identifier to play.</param>
    /// <param name="effectPos">Effect position.</param>
    /// <param name="effectScale">Effect scale.</param>
    /// <param name="effectParent">Effect parent.</param>
    public GameObject PlayEffect(EffectId particleIdToPlay, Vector3 effectPos, Vector3 effectScale, Transform effectParent = null)
    {
        // spawn returns null only when no instance of this id is free or active and Pools has no
        // prefab for it.
        GameObject effect = EffectPoolManager.Instance.spawn(particleIdToPlay);

        if (effectParent != null)
        {
            // With a parent, effectPos is taken as local to that parent; otherwise as a world
            // position.
            effect.transform.parent = effectParent;
            effect.transform.localPosition = effectPos;
        }
        else
        {
            effect.transform.position = effectPos;
        }
        effect.transform.localScale = effectScale;

        return effect;
    }

    public void StopAllEffects()
    {
        EffectPoolManager.Instance.StoreAll();
    }
}
