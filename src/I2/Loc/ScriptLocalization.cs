/*
 * Exposes translated text as static string properties grouped by category, and each property asks
 * I2 Localization's LocalizationManager for one term on every read. Each nested class (desc,
 * error, general, notification, tip, tuto) prefixes its keys with its own name and a slash, and
 * each property name repeats the rest of the key. So ScriptLocalization.tip.chest_is_full looks up
 * "tip/chest_is_full". Nothing is cached or stored here, so each read reflects whatever the
 * manager returns at that moment, including after a language change.
 */
namespace I2.Loc
{
/// <summary>
/// Only a container, with no fields or methods of its own. Adding a category means adding another
/// nested static class with the same getter pattern.
/// </summary>
public static class ScriptLocalization
{
	
	/// <summary>
	/// Longer descriptive messages under the "desc/" prefix. The key string, not the property name,
	/// decides which term is fetched. Renaming a property is harmless, but an edited key string
	/// must match a term that exists in the localization data.
	/// </summary>
	public static class desc
	{
		/// <summary>
		/// Each getter does a fresh lookup with no caching. Code that shows the same text several
		/// times per frame can read it once into a local.
		/// </summary>
		public static string unlimited_game_mode_unlocked	{ get {	return LocalizationManager.GetTranslation ("desc/unlimited_game_mode_unlocked");} }
		public static string not_enough_game_mode_token	{ get {	return LocalizationManager.GetTranslation ("desc/not_enough_game_mode_token");} }
		public static string timeover_status_picture_send	{ get {	return LocalizationManager.GetTranslation ("desc/timeover_status_picture_send");} }
		public static string timeover_status_skipper_refilled	{ get {	return LocalizationManager.GetTranslation ("desc/timeover_status_skipper_refilled");} }
		public static string timeover_status_timer_refilled	{ get {	return LocalizationManager.GetTranslation ("desc/timeover_status_timer_refilled");} }
		public static string timeover_status_next_skipper_available_in	{ get {	return LocalizationManager.GetTranslation ("desc/timeover_status_next_skipper_available_in");} }
		public static string sharing_content	{ get {	return LocalizationManager.GetTranslation ("desc/sharing_content");} }
		/// <summary>
		/// The two refuse_collectionbrowse_ terms are separate messages for two refusal cases.
		/// Neither getter checks any condition itself.
		/// </summary>
		public static string refuse_collectionbrowse_allmysterious	{ get {	return LocalizationManager.GetTranslation ("desc/refuse_collectionbrowse_allmysterious");} }
		public static string refuse_collectionbrowse_empty	{ get {	return LocalizationManager.GetTranslation ("desc/refuse_collectionbrowse_empty");} }
		public static string unlimited_gamemode_flip_gift	{ get {	return LocalizationManager.GetTranslation ("desc/unlimited_gamemode_flip_gift");} }
		public static string unlimited_gamemode_time_gift	{ get {	return LocalizationManager.GetTranslation ("desc/unlimited_gamemode_time_gift");} }
		/// <summary>
		/// Missing gold, missing wood and missing both are three separate terms. Nothing here
		/// combines the first two, so a caller lacking both must read
		/// refuse_buy_notenoughwoodandgold itself.
		/// </summary>
		public static string refuse_buy_notenoughgold	{ get {	return LocalizationManager.GetTranslation ("desc/refuse_buy_notenoughgold");} }
		public static string refuse_buy_notenoughwood	{ get {	return LocalizationManager.GetTranslation ("desc/refuse_buy_notenoughwood");} }
		public static string refuse_buy_notenoughwoodandgold	{ get {	return LocalizationManager.GetTranslation ("desc/refuse_buy_notenoughwoodandgold");} }
		public static string refuse_buypatternpack_incomplete	{ get {	return LocalizationManager.GetTranslation ("desc/refuse_buypatternpack_incomplete");} }
		public static string refuse_emptydeckslot_minnumber	{ get {	return LocalizationManager.GetTranslation ("desc/refuse_emptydeckslot_minnumber");} }
		public static string refuse_deckslotselection_nomoreownedpack	{ get {	return LocalizationManager.GetTranslation ("desc/refuse_deckslotselection_nomoreownedpack");} }
		public static string refuse_buy_maximumreached	{ get {	return LocalizationManager.GetTranslation ("desc/refuse_buy_maximumreached");} }
		public static string refuse_buy_notenoughcoin	{ get {	return LocalizationManager.GetTranslation ("desc/refuse_buy_notenoughcoin");} }
		public static string new_slot_unlocked	{ get {	return LocalizationManager.GetTranslation ("desc/new_slot_unlocked");} }
		/// <summary>
		/// A new desc getter goes beside the others with the same "desc/" prefix on its key.
		/// </summary>
		public static string refuse_booster_bunchofflip_flipleft	{ get {	return LocalizationManager.GetTranslation ("desc/refuse_booster_bunchofflip_flipleft");} }
	}

	
	/// <summary>
	/// Error texts under "error/". loading_data and saving_data each come as a _title and _desc
	/// pair looked up independently, so a dialog needing both reads two properties.
	/// </summary>
	public static class error
	{
		public static string loading_data_desc	{ get {	return LocalizationManager.GetTranslation ("error/loading_data_desc");} }
		public static string loading_data_title	{ get {	return LocalizationManager.GetTranslation ("error/loading_data_title");} }
		public static string no_ad_available	{ get {	return LocalizationManager.GetTranslation ("error/no_ad_available");} }
		public static string please_check_connection	{ get {	return LocalizationManager.GetTranslation ("error/please_check_connection");} }
		/// <summary>
		/// please_update and update_required are distinct keys, and reading one never falls back to
		/// the other.
		/// </summary>
		public static string please_update	{ get {	return LocalizationManager.GetTranslation ("error/please_update");} }
		public static string saving_data_desc	{ get {	return LocalizationManager.GetTranslation ("error/saving_data_desc");} }
		public static string saving_data_title	{ get {	return LocalizationManager.GetTranslation ("error/saving_data_title");} }
		public static string update_required	{ get {	return LocalizationManager.GetTranslation ("error/update_required");} }
	}

	
	/// <summary>
	/// Short labels and titles under "general/".
	/// </summary>
	public static class general
	{
		public static string unlimited_flip_title	{ get {	return LocalizationManager.GetTranslation ("general/unlimited_flip_title");} }
		public static string unlimited_time_title	{ get {	return LocalizationManager.GetTranslation ("general/unlimited_time_title");} }
		public static string level_complete	{ get {	return LocalizationManager.GetTranslation ("general/level_complete");} }
		public static string wood	{ get {	return LocalizationManager.GetTranslation ("general/wood");} }
		/// <summary>
		/// wood and wood_plural, like gold and gold_plural below, are separate terms. No getter
		/// picks a form by count, so the caller must choose, e.g. wood for an amount of 1 and
		/// wood_plural for 3.
		/// </summary>
		public static string wood_plural	{ get {	return LocalizationManager.GetTranslation ("general/wood_plural");} }
		public static string gold	{ get {	return LocalizationManager.GetTranslation ("general/gold");} }
		public static string gold_plural	{ get {	return LocalizationManager.GetTranslation ("general/gold_plural");} }
		public static string the_unic	{ get {	return LocalizationManager.GetTranslation ("general/the_unic");} }
		public static string hard_mode	{ get {	return LocalizationManager.GetTranslation ("general/hard_mode");} }
		/// <summary>
		/// The score_ terms are independent labels. Mapping a result to one of them happens outside
		/// this class.
		/// </summary>
		public static string score_awesome	{ get {	return LocalizationManager.GetTranslation ("general/score_awesome");} }
		public static string score_oops	{ get {	return LocalizationManager.GetTranslation ("general/score_oops");} }
		public static string score_perfect	{ get {	return LocalizationManager.GetTranslation ("general/score_perfect");} }
		public static string score_prettygood	{ get {	return LocalizationManager.GetTranslation ("general/score_prettygood");} }
		public static string score_welldone	{ get {	return LocalizationManager.GetTranslation ("general/score_welldone");} }
		public static string booster	{ get {	return LocalizationManager.GetTranslation ("general/booster");} }
		public static string booster_flipbunch	{ get {	return LocalizationManager.GetTranslation ("general/booster_flipbunch");} }
		public static string booster_hint	{ get {	return LocalizationManager.GetTranslation ("general/booster_hint");} }
		public static string booster_timefreeze	{ get {	return LocalizationManager.GetTranslation ("general/booster_timefreeze");} }
		public static string booster_unicbomb	{ get {	return LocalizationManager.GetTranslation ("general/booster_unicbomb");} }
		/// <summary>
		/// token, coin and patternpack_token are independent terms, so changing one translation
		/// leaves the others as they are.
		/// </summary>
		public static string token	{ get {	return LocalizationManager.GetTranslation ("general/token");} }
		public static string coin	{ get {	return LocalizationManager.GetTranslation ("general/coin");} }
		public static string patternpack_token	{ get {	return LocalizationManager.GetTranslation ("general/patternpack_token");} }
		public static string patternpack	{ get {	return LocalizationManager.GetTranslation ("general/patternpack");} }
		public static string new_shard	{ get {	return LocalizationManager.GetTranslation ("general/new_shard");} }
		public static string new_slot	{ get {	return LocalizationManager.GetTranslation ("general/new_slot");} }
		public static string collectible	{ get {	return LocalizationManager.GetTranslation ("general/collectible");} }
		public static string unlocked	{ get {	return LocalizationManager.GetTranslation ("general/unlocked");} }
		public static string sharing_title	{ get {	return LocalizationManager.GetTranslation ("general/sharing_title");} }
		public static string patternpack_complete	{ get {	return LocalizationManager.GetTranslation ("general/patternpack_complete");} }
		/// <summary>
		/// restore_successful and restore_failed are looked up separately, and a caller reporting
		/// one outcome reads just one of them.
		/// </summary>
		public static string restore_successful	{ get {	return LocalizationManager.GetTranslation ("general/restore_successful");} }
		public static string restore_failed	{ get {	return LocalizationManager.GetTranslation ("general/restore_failed");} }
	}

	
	/// <summary>
	/// Notification texts under "notification/". skippers_refilled has a _title and a _message
	/// term, fetched by two separate reads.
	/// </summary>
	public static class notification
	{
		public static string gold_chest_ready	{ get {	return LocalizationManager.GetTranslation ("notification/gold_chest_ready");} }
		public static string skippers_refilled_message	{ get {	return LocalizationManager.GetTranslation ("notification/skippers_refilled_message");} }
		public static string skippers_refilled_title	{ get {	return LocalizationManager.GetTranslation ("notification/skippers_refilled_title");} }
		public static string time_to_open_chest	{ get {	return LocalizationManager.GetTranslation ("notification/time_to_open_chest");} }
		public static string wood_chest_ready	{ get {	return LocalizationManager.GetTranslation ("notification/wood_chest_ready");} }
	}

	
	/// <summary>
	/// Hint and subtitle texts under "tip/".
	/// </summary>
	public static class tip
	{
		public static string game_mode_unlocked_with	{ get {	return LocalizationManager.GetTranslation ("tip/game_mode_unlocked_with");} }
		public static string max_gamemode_token_reached	{ get {	return LocalizationManager.GetTranslation ("tip/max_gamemode_token_reached");} }
		public static string buy_more_token	{ get {	return LocalizationManager.GetTranslation ("tip/buy_more_token");} }
		public static string unlimited_for_X_hours	{ get {	return LocalizationManager.GetTranslation ("tip/unlimited_for_X_hours");} }
		public static string unlimited_time_subtitle	{ get {	return LocalizationManager.GetTranslation ("tip/unlimited_time_subtitle");} }
		public static string unlimited_flip_subtitle	{ get {	return LocalizationManager.GetTranslation ("tip/unlimited_flip_subtitle");} }
		public static string normal_mode_subtitle	{ get {	return LocalizationManager.GetTranslation ("tip/normal_mode_subtitle");} }
		public static string level_complete_no_rewards	{ get {	return LocalizationManager.GetTranslation ("tip/level_complete_no_rewards");} }
		public static string platinium_level_reached	{ get {	return LocalizationManager.GetTranslation ("tip/platinium_level_reached");} }
		public static string gamemode_does_not_grantXP	{ get {	return LocalizationManager.GetTranslation ("tip/gamemode_does_not_grantXP");} }
		public static string use_more_boosters	{ get {	return LocalizationManager.GetTranslation ("tip/use_more_boosters");} }
		public static string insufficient_rank_to_unlock_slot	{ get {	return LocalizationManager.GetTranslation ("tip/insufficient_rank_to_unlock_slot");} }
		public static string unlock_next_slot_receive_token	{ get {	return LocalizationManager.GetTranslation ("tip/unlock_next_slot_receive_token");} }
		public static string chest_is_full	{ get {	return LocalizationManager.GetTranslation ("tip/chest_is_full");} }
		/// <summary>
		/// The four hard_mode_subtitle_ terms are distinct keys, and choosing among them is left to
		/// the caller.
		/// </summary>
		public static string hard_mode_subtitle_color_fog	{ get {	return LocalizationManager.GetTranslation ("tip/hard_mode_subtitle_color_fog");} }
		public static string hard_mode_subtitle_color_mix	{ get {	return LocalizationManager.GetTranslation ("tip/hard_mode_subtitle_color_mix");} }
		public static string hard_mode_subtitle_shorter_timer	{ get {	return LocalizationManager.GetTranslation ("tip/hard_mode_subtitle_shorter_timer");} }
		public static string hard_mode_subtitle_temporary_flips	{ get {	return LocalizationManager.GetTranslation ("tip/hard_mode_subtitle_temporary_flips");} }
		public static string repair_blinking_shape	{ get {	return LocalizationManager.GetTranslation ("tip/repair_blinking_shape");} }
	}

	
	/// <summary>
	/// Tutorial texts under "tuto/".
	/// </summary>
	public static class tuto
	{
		/// <summary>
		/// These are two different terms, not one term with an option, so the caller picks which
		/// one to read.
		/// </summary>
		public static string tapagain_to_confirm	{ get {	return LocalizationManager.GetTranslation ("tuto/tapagain_to_confirm");} }
		public static string tapagain_or_doubletap_to_confirm	{ get {	return LocalizationManager.GetTranslation ("tuto/tapagain_or_doubletap_to_confirm");} }
		public static string explain_unic_generation	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_unic_generation");} }
		public static string this_is_not_the_unic	{ get {	return LocalizationManager.GetTranslation ("tuto/this_is_not_the_unic");} }
		public static string find_tap_unic	{ get {	return LocalizationManager.GetTranslation ("tuto/find_tap_unic");} }
		/// <summary>
		/// The explain_flip_ and explain_mistake_ families share suffixes such as startdemo,
		/// playerturn and playerhaslearned. Declaration order here carries no meaning, since every
		/// lookup goes by key alone.
		/// </summary>
		public static string explain_flip_startdemo	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_flip_startdemo");} }
		public static string explain_flip_playerturn	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_flip_playerturn");} }
		public static string explain_flip_demoflip	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_flip_demoflip");} }
		public static string explain_flip_playerhaslearned	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_flip_playerhaslearned");} }
		/// <summary>
		/// timegoeson_doubletap_nextunic and perfect_doubletap_nextunic are separate keys. Which
		/// one applies is decided by the code that reads them, not here.
		/// </summary>
		public static string timegoeson_doubletap_nextunic	{ get {	return LocalizationManager.GetTranslation ("tuto/timegoeson_doubletap_nextunic");} }
		public static string perfect_doubletap_nextunic	{ get {	return LocalizationManager.GetTranslation ("tuto/perfect_doubletap_nextunic");} }
		public static string explain_mistake_demomistake	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_mistake_demomistake");} }
		public static string explain_mistake_playerhaslearned	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_mistake_playerhaslearned");} }
		public static string explain_mistake_playerturn	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_mistake_playerturn");} }
		public static string explain_mistake_startdemo	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_mistake_startdemo");} }
		/// <summary>
		/// The refuseselection_ keys are long compound strings, and a typo in any part targets a
		/// different, possibly absent, term.
		/// </summary>
		public static string refuseselection_doublononly_patternmismatch	{ get {	return LocalizationManager.GetTranslation ("tuto/refuseselection_doublononly_patternmismatch");} }
		public static string refuseselection_doublononly_sameshape	{ get {	return LocalizationManager.GetTranslation ("tuto/refuseselection_doublononly_sameshape");} }
		public static string refuseselection_doublononly_notadoublon	{ get {	return LocalizationManager.GetTranslation ("tuto/refuseselection_doublononly_notadoublon");} }
		public static string refuseselection_falseuniconly_notafalseunic	{ get {	return LocalizationManager.GetTranslation ("tuto/refuseselection_falseuniconly_notafalseunic");} }
		public static string explain_newpack_play	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_newpack_play");} }
		public static string explain_twopacks_play	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_twopacks_play");} }
		public static string explain_newpack_freetoken	{ get {	return LocalizationManager.GetTranslation ("tuto/explain_newpack_freetoken");} }
		/// <summary>
		/// Any new tutorial text needs both a getter here and a matching "tuto/" term in the
		/// localization data.
		/// </summary>
		public static string that_was_not_the_unic	{ get {	return LocalizationManager.GetTranslation ("tuto/that_was_not_the_unic");} }
	}
}
}
