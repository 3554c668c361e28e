/*
 * Applies and persists a quality level. The constructor restores the saved level from
 * ConfigSystem, or uses the preferred High level when none is stored. SetQualityLevel sets the
 * frame rate and the Unity quality level, then saves the choice.
 */
using UnityEngine;

public class QualitySystem : Singleton<QualitySystem>
{
	#region Field
	readonly int[] FRAME_RATES =
	{
		30,
		30,
	};
	#endregion

	#region Constructor
	public QualitySystem()
	{
		// Starting at -1 makes the first SetQualityLevel differ from the current value, so it
		// always applies.
		this.CurrentQualityLevel = (QualityLevel)(-1);
		var level = ConfigSystem.Instance().GetInt(ConfigItem.Effect_QualityLevel, -1);
		if (level < 0)
			level = (int)_GetPreferredQualityLevel();
		this.SetQualityLevel((QualityLevel)level);
	}
	#endregion

	#region Property
	public QualityLevel CurrentQualityLevel { get; private set; }
	#endregion

	#region Internal
	QualityLevel _GetPreferredQualityLevel()
	{
		return QualityLevel.High;
	}
	#endregion

	#region Interface
	public void SetQualityLevel(QualityLevel quality)
	{
		if (quality < QualityLevel.Low || quality > QualityLevel.High)
		{
			Debug.LogError("Quality level is not supported!");
			return;
		}

		if (quality == this.CurrentQualityLevel)
			return;

		// The frame rate is picked by the level's numeric value from FRAME_RATES.
		Application.targetFrameRate = FRAME_RATES[(int)quality];
		QualitySettings.SetQualityLevel((int)quality, true);
		this.CurrentQualityLevel = quality;
		ConfigSystem.Instance().SetInt(ConfigItem.Effect_QualityLevel, (int)quality);
	}
	#endregion
}
