/// <summary>
/// Named value sets used across the game, such as camera states and tutorial actions. Most sets
/// start with undef or none at zero, and several end with a num member that counts the members
/// above it and can serve as an array length.
/// </summary>
public enum ActionType {
	undef,
	enterBox,
	leaveBox,
	animalAccepted,
	animalAdopted,
	giveFood,
	giveWater,
	giveLitter,
	giveSnack,
	giveMedication,
	strokeAnimal,
	tapAnimal,
	decoInteraction,
	sweepBox,
	cleanBox,
	finishedDay,
	buyDeco,
	heal,
	clickTransporter,
	giveDeco,
	closeAnimalStats,
	inventoryTabDeco,
	inventoryTabMed,
	inventoryTabStd,
	closeShop,
	closeAchievements,
	give3food,
	collectAchievement,
	levelUp,
	startNewDay,
	adoptionDenied,
	earnMoney,
	tutorialDone,
	clockoutAllowed,
	closeTutor,
	closeMap,
	numActions
}
public enum AnimalActionType {
	ready,
	idle,
	sleep,
	eat,
	drink,
	special1,
	special2,
	special3
}
public enum AnimalType {
	none,
	all,
	squirrel,
	skunk,
	marmot,
	wolf,
	raccoon,
	bear,
	owl,
	deer,
	beaver,
	numTypes
}
public enum BoxEquipmentType {
	undef,
	water,
	food,
	litter,
	sleep,
	deco,
	bucket,
	hose
}
public enum ButtonType {
	undef,
	std,
	popup,
	off
}
public enum CamState {
	free,
	box,
	stroke,
	transporter,
	/// <summary>
	/// CamControl sizes its saved-position array with this and indexes it by casting states to int,
	/// so new states must go above it.
	/// </summary>
	numStates
}
public enum Direction {
	left,
	top,
	right,
	bottom,
	alpha
}
public enum ItemType {
	undef,
	water,
	food,
	litter,
	snack,
	hose,
	broom,
	sponge,
	injection,
	ointment,
	pill,
	bandage,
	deco_food,
	deco_water,
	deco_sleep,
	deco_std,
	numItemTypes
}
public enum PopupType {
	animalStats,
	adoption,
	decoShop,
	decoShopPopup,
	achievements,
	tutor,
	store,
	box_store,
	clockout,
	map,
	/// <summary>
	/// undef is last here, so a default PopupType is animalStats, not undef.
	/// </summary>
	undef
}
public enum Season {
	undef,
	easter,
	halloween,
	christmas,
	valentine,
	carnival
}
public enum TutorialAction {
	none,
	startFirstTransporter,
	startSecondTransporter,
	forceRequestSquirrel,
	endTutorial
}
public enum TutorialTarget {
	none,
	skunkbox,
	tabFood,
	btnShop,
	btnAchievements,
	btnZoo,
	btnTransporter,
	btnBack,
	btnClockout,
	btnMap
}
