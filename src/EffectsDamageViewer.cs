/*
 * Shows a sparkle at the hit point of each damage event from the sibling HealthHandler, reusing a
 * pool of at most ten sparkles kept on the game manager's effects manager.
 */
using UnityEngine;

public class EffectsDamageViewer : MonoBehaviour
{

	void Start()
	{
		GetComponent<HealthHandler>().OnDamageTaken += TakeDamage;
	}

	private void TakeDamage(DamageSource damage)
	{
		CreateSparkle(damage.HitPoint, GTA2GameManager.instance.effectsM.CarSparkle.transform.rotation, Vector3.zero);
	}

	public void CreateSparkle(Vector3 ExplosionPos, Quaternion ExplosionRot, Vector3 TranslateOffset)
	{
		// While fewer than ten sparkles exist, a new one is instantiated and added. After that,
		// the slot at SparklePoolIndex is moved and reactivated instead.
		if (GTA2GameManager.instance.effectsM.SparklePool.Count < 10)
		{
			GameObject sparkle = GameObject.Instantiate(GTA2GameManager.instance.effectsM.CarSparkle, ExplosionPos + TranslateOffset, ExplosionRot);
			GTA2GameManager.instance.effectsM.SparklePool.Add(sparkle);
			// Each sparkle deactivates itself after one second, so a slot can be reused later.
			sparkle.GetComponent<OnlyDisableAfterSeconds>().DelayDisable(1f);
		}
		else
		{
			GTA2GameManager.instance.effectsM.SparklePool[GTA2GameManager.instance.effectsM.SparklePoolIndex].transform.position = ExplosionPos + TranslateOffset;
			GTA2GameManager.instance.effectsM.SparklePool[GTA2GameManager.instance.effectsM.SparklePoolIndex].transform.rotation = ExplosionRot;
			GTA2GameManager.instance.effectsM.SparklePool[GTA2GameManager.instance.effectsM.SparklePoolIndex].SetActive(true);
			GTA2GameManager.instance.effectsM.SparklePool[GTA2GameManager.instance.effectsM.SparklePoolIndex].GetComponent<OnlyDisableAfterSeconds>().DelayDisable(1f);
			GTA2GameManager.instance.effectsM.SparklePoolIndex++;
			// The index wraps from 9 back to 0, so slots are reused in turn: after slot 9 comes
			// slot 0.
			if (GTA2GameManager.instance.effectsM.SparklePoolIndex > 9)
			{
				GTA2GameManager.instance.effectsM.SparklePoolIndex = 0;
			}
		}
	}
}
