/// <summary>
/// After changing this file run the localization parser menu in unity to add the keys to the localisation files
/// </summary>
public enum LocalizationKeys : int {
	/// <summary>
	/// INVALID is value 0, so a default or unset key resolves to INVALID rather than a real text.
	/// </summary>
	INVALID,

	//MainMenu titles
	IconTitle,
	GameTitle,

	//Intro screen text
	GameIntroductionText,

	//Store texts
	StoreAppDescription1of2,
	StoreAppDescription2of2,
	StoreAppUpdateText,

	//Update gfitts
	UpdateGift1,
	UpdateGift2,
	UpdateGift3,
	UpdateGift4,
	UpdateGift5,
	UpdateGift6,

	//Tutorial
	Tutorial,

	//Statemenu dialogues
	NewGift,
	UpdateForNewObjects,
	Name,

	//Player Select Menu dialogs
	ProfileDeleteIconDisabledPopup,
	ProfileDeleteConfirmation,
	ProfileDeleteIconForProfileVisible,

	//Desert Island dialogs
	LevelDeleteLevelConfirmation,

	//Updater text
	UpdateSoonGift,
	NewUpdateAvailable,

	// Settings header
	MusicHeader,
	MusicVolume,
	SoundVolume,
	IntroductionHeader,
	SettingsHeader,
	ChooseLanguageHeader,
	FacebookText,
	PrivacyPolicy,
	Support,
	Rate,
	Copyright,
	ResetAllProgress,
	//Credits

	CreditsHeader,
	CreditsContactHeader,
	CreditsThanksToHeader,
	CreditsConceptAndIdeaHeader,
	CreditsProducerHeader,
	CreditsGraphicsAndAnimationHeader,
	CreditsProgrammingHeader,
	CreditsQAHeader,
	CreditsMusicHeader,
	CreditsSoundHeader,
	CreditsMarketingHeader,
	CreditsOpeningThemeHeader,
	CreditsOriginalGraphics,
	CreditsVoiceActing,
	UpdateButtonText,
	AppsButtonSubText,
	AgeVerificationHeader,
	YearOfBirth,
	AgeVerificationNotStored,

	BackLabel,
	/// <summary>
	/// Keys are numbered by position, so append new keys after this one. Inserting mid-list
	/// renumbers every later key. Rerun the localization parser afterwards.
	/// </summary>
	ResetAllProgressVerify
}
