/// <summary>
/// Index into ActionCounter.stylesBG: an open tier, a tier ready to claim, a claimed tier. BG
/// comes first because its style also sets the row layout.
/// </summary>
public enum StyleType {
	BG,
	BGClaim,
	BGClaimed
}
