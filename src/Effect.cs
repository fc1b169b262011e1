/*
 * Particle effect that, while enabled and storedWithTimer is set, counts down particleTime seconds
 * on each game update, then returns itself to the effect pool or, when instances is zero or less,
 * just deactivates.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
    public EffectId EffectId;
    public int instances = 5;
    public float particleTime = 2f;
    public bool storedWithTimer = true;
    private float _timer;

    private void OnEnable()
    {
        _timer = particleTime;

        GameLogic.onGameUpdate += updateParticle;
    }

    private void OnDisable()
    {
        GameLogic.onGameUpdate -= updateParticle;
    }

    private void updateParticle()
    {
        if (!storedWithTimer)
        {
            return;
        }
        _timer -= Time.deltaTime;
        
        if (_timer <= 0)
        {
            if (instances > 0)
            {
                EffectPoolManager.Instance.store(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
