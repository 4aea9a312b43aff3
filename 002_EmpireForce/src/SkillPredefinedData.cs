using UnityEngine;

/// <summary>
/// The heroes' skills, one entry per skill kind.
/// </summary>
public class SkillPredefinedData : ScriptableObject
{
	public TornadoPredefinedData tornado;
	public ChainLightningPredefData chainLightning;
	public IceBallPredefinedData iceBall;
	public ShockWavePredefinedData shockWave;
	public AuroraPredefinedData aurora;
}
