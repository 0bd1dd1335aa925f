/// <summary>
/// Ranks of focus requests, lowest first; a higher value outranks a lower one. none is what
/// FocusManager.GetFocusPriority returns while nobody holds the focus, so no handler that checks
/// for its own priority mistakes a free focus for its own.
/// </summary>
public enum FocusPriority {
	none,
	normal,
	medium,
	higher,
	store,
	gui,
	popup,
	Immediate
}
