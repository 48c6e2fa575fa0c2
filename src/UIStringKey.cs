/*
 * Holds user-interface texts, one static string per message, filled from the string table. Every
 * property can be set only from inside UIStringKey, and RefreshText is the one place that sets
 * them: it asks StringTableManager.inst for each key and stores the answer. The properties
 * therefore stay null until RefreshText has run once. Each later call re-reads every key and
 * overwrites the stored texts. A new text needs both a property and a matching line in
 * RefreshText, or it stays null.
 */
using UnityEngine;

/// <summary>
/// Every member is static except RefreshText, and that method touches no instance data. Any value,
/// such as new UIStringKey() or default(UIStringKey), can call it, and which instance is used makes
/// no difference to the result.
/// </summary>
public struct UIStringKey
{
    /// 유니티 기본 버튼
    public static string confirm
    {
        // This is an auto-property with a private setter: code outside this struct can read it but
        // not assign it. Its starting value is null, the default for string, until RefreshText
        // runs.
        get;
        private set;
    }

    /// <summary>
    /// ok and confirm are read from the separate keys "ui_ok" and "ui_confirm", so each language
    /// can word them differently.
    /// </summary>
    public static string ok
    {
        get;
        private set;
    }

    public static string no
    {
        get;
        private set;
    }

    public static string cancel
    {
        get;
        private set;
    }

    /// <summary>
    /// quit reads "ui_quit", a different key from application_quit_ok and application_quit_no
    /// further down, so changing one of these texts leaves the others as they are.
    /// </summary>
    public static string quit
    {
        get;
        private set;
    }

    public static string use
    {
        get;
        private set;
    }

    /// <summary>
    /// For most properties the key is "ui_" followed by the property name, as update reads
    /// "ui_update". Comparing the two in RefreshText is a quick way to spot a wrong key.
    /// </summary>
    public static string update
    {
        get;
        private set;
    }

    public static string active
    {
        get;
        private set;
    }

    public static string inactive
    {
        get;
        private set;
    }

    public static string save
    {
        get;
        private set;
    }

    public static string giving_up
    {
        get;
        private set;
    }

    /// <イベント> 가구
    public static string interior_place
    {
        // The interior texts here read keys starting with "ui_interior_". interior_warning_big and
        // interior_all_bought share that prefix but are declared and refreshed further down.
        get;
        private set;
    }

    public static string interior_remove
    {
        get;
        private set;
    }

    /// <summary>
    /// The property and its key "ui_interior_meesage_place" share the spelling "meesage". The key
    /// in RefreshText has to equal the table's entry exactly, whatever the property is called, so
    /// renaming the property needs only both uses of the name updated.
    /// </summary>
    public static string interior_meesage_place
    {
        get;
        private set;
    }

    public static string interior_message_place_fail
    {
        get;
        private set;
    }

    /// <イベント> 리워드 동영상
    public static string reward_ad_title
    {
        // reward_ad_title and reward_ad_reward_message read the keys "reward_ad_title" and
        // "reward_ad_reward_message", with no "ui_" prefix, so the usual prefix rule does not hold
        // for them.
        get;
        private set;
    }

    public static string reward_ad_reward_message
    {
        get;
        private set;
    }

    /// <イベント> 지도
    public static string area_move
    {
        // The entries from area_move to book_detail_view_damage are refreshed in the same order
        // they are declared. Keeping that order in both places makes a missing assignment easy to
        // see.
        get;
        private set;
    }

    public static string area_move_camp
    {
        get;
        private set;
    }

    public static string area_move_camp_message
    {
        get;
        private set;
    }

    public static string area_new_fuel
    {
        get;
        private set;
    }

    public static string quest_move_message
    {
        get;
        private set;
    }

    public static string quest_cancel
    {
        get;
        private set;
    }

    public static string book_detail_view_research_count_max
    {
        get;
        private set;
    }

    public static string book_detail_view_research_count
    {
        get;
        private set;
    }

    public static string book_detail_view_damage
    {
        get;
        private set;
    }

    /// <텍스트> 텍스트
    public static string game_utils_to_buff_string
    {
        get;
        private set;
    }

    public static string game_utils_to_buff_string_with_research_time
    {
        get;
        private set;
    }

    /// <summary>
    /// The five grade labels, common, uncommon, rare, special and boss, each have their own key.
    /// Nothing in this struct maps a grade value to one of them, so a new grade needs a new
    /// property, a new line in RefreshText and a table entry.
    /// </summary>
    public static string game_utils_common
    {
        get;
        private set;
    }

    public static string game_utils_uncommon
    {
        get;
        private set;
    }

    public static string game_utils_rare
    {
        get;
        private set;
    }

    public static string game_utils_special
    {
        get;
        private set;
    }

    public static string game_utils_boss
    {
        get;
        private set;
    }

    /// <summary>
    /// The money labels game_utils_coin to game_utils_event4 are eight separate entries. ItemNames
    /// also has eight money names, Coin to Event4, but no code here links a money name to its
    /// label.
    /// </summary>
    public static string game_utils_coin
    {
        get;
        private set;
    }

    public static string game_utils_fur
    {
        get;
        private set;
    }

    public static string game_utils_medal
    {
        get;
        private set;
    }

    public static string game_utils_jelly
    {
        get;
        private set;
    }

    public static string game_utils_event1
    {
        get;
        private set;
    }

    public static string game_utils_event2
    {
        get;
        private set;
    }

    public static string game_utils_event3
    {
        get;
        private set;
    }

    public static string game_utils_event4
    {
        get;
        private set;
    }

    /// <summary>
    /// Each buff label reads "ui_game_utils_buff_" plus its own suffix, so game_utils_buff_expup
    /// comes from "ui_game_utils_buff_expup".
    /// </summary>
    public static string game_utils_buff_damage
    {
        get;
        private set;
    }

    public static string game_utils_buff_hpdown
    {
        get;
        private set;
    }

    public static string game_utils_buff_research_time
    {
        get;
        private set;
    }

    public static string game_utils_buff_appear_time
    {
        get;
        private set;
    }

    public static string game_utils_buff_expup
    {
        get;
        private set;
    }
    public static string game_utils_buff_coinup
    {
        get;
        private set;
    }

    public static string game_utils_buff_rarecat_probability
    {
        get;
        private set;
    }

    public static string game_utils_buff_animation_up
    {
        get;
        private set;
    }

    /// <いろいろ> 리모트 레코드
    public static string remote_record_network_not_connect
    {
        // The remote_record texts are read from the table like the others, except
        // remote_record_google_play_service, which RefreshText sets from a literal.
        get;
        private set;
    }

    public static string remote_record_server_dead
    {
        get;
        private set;
    }

    /// <summary>
    /// This reads its own key "ui_remote_record_network_not_connect2", apart from
    /// remote_record_network_not_connect, so the two texts can differ.
    /// </summary>
    public static string remote_record_network_not_connect2
    {
        get;
        private set;
    }

    public static string remote_record_request_internet
    {
        get;
        private set;
    }

    public static string remote_record_database_connect_fail
    {
        get;
        private set;
    }

    public static string remote_record_google_play_service
    {
        // This is the one property not read through the string table. RefreshText writes the same
        // fixed literal on every call, so its text does not change with the table's language.
        get;
        private set;
    }

    public static string remote_record_new_version
    {
        get;
        private set;
    }

    public static string remote_record_new_version_force
    {
        get;
        private set;
    }

    public static string remote_record_invalid_coupon
    {
        get;
        private set;
    }

    public static string remote_record_letterbox_fail
    {
        get;
        private set;
    }

    public static string remote_record_data_load_success
    {
        get;
        private set;
    }

    public static string remote_record_save_message
    {
        get;
        private set;
    }

    public static string remote_record_unknown
    {
        get;
        private set;
    }

    public static string interior_warning_big
    {
        get;
        private set;
    }

    public static string interior_all_bought
    {
        get;
        private set;
    }

    public static string message_event_end
    {
        get;
        private set;
    }

    public static string message_not_have_money
    {
        get;
        private set;
    }

    /// <summary>
    /// message_not_have_money, message_not_have_money1 and message_not_have_money2 are three texts
    /// with three keys. The number suffix is part of the key, so "ui_message_not_have_money1" must
    /// exist in the table exactly as written.
    /// </summary>
    public static string message_not_have_money1
    {
        get;
        private set;
    }

    public static string message_not_have_money2
    {
        get;
        private set;
    }

    public static string message_not_have_fur
    {
        get;
        private set;
    }

    public static string message_not_have_fertilizer
    {
        get;
        private set;
    }

    public static string message_purchase_message
    {
        get;
        private set;
    }

    public static string message_purchase_message2
    {
        get;
        private set;
    }

    public static string message_mastery_level_up
    {
        get;
        private set;
    }

    public static string goods_message_not_used_with_camp
    {
        get;
        private set;
    }

    public static string goods_message_only_camp
    {
        get;
        private set;
    }

    public static string goods_message_use
    {
        get;
        private set;
    }

    public static string goods_message_no_seat
    {
        get;
        private set;
    }

    /// <summary>
    /// The property and its key "ui_goods_mesage_no_seat_totem" share the spelling "mesage", unlike
    /// the goods_message_ entries around it. The key must still match the table's entry exactly.
    /// </summary>
    public static string goods_mesage_no_seat_totem
    {
        get;
        private set;
    }

    public static string goods_message_not_find_bosscat
    {
        get;
        private set;
    }

    public static string goods_message_alert_inactive
    {
        get;
        private set;
    }

    public static string goods_message_extend
    {
        get;
        private set;
    }

    public static string game_utils_tick_to_play_time
    {
        get;
        private set;
    }

    /// <summary>
    /// game_utils_hour and game_utils_hour2 read two distinct keys, so they may hold different
    /// wording. Nothing here picks between them.
    /// </summary>
    public static string game_utils_hour
    {
        get;
        private set;
    }

    public static string game_utils_hour2
    {
        get;
        private set;
    }

    public static string game_utils_minute
    {
        get;
        private set;
    }

    public static string game_utils_second
    {
        get;
        private set;
    }

    public static string time_event
    {
        get;
        private set;
    }

    public static string time_minigame
    {
        get;
        private set;
    }

    public static string time_free_jelly
    {
        get;
        private set;
    }

    public static string gacha_title
    {
        get;
        private set;
    }

    public static string gacha_try
    {
        get;
        private set;
    }

    public static string gacha_message_interior
    {
        get;
        private set;
    }

    public static string gacha_message_totem
    {
        get;
        private set;
    }

    public static string gacha_message_etc
    {
        get;
        private set;
    }

    public static string gacha_time
    {
        get;
        private set;
    }

    /// <summary>
    /// inapp_fail_1 to inapp_fail_3 are three texts with numbered keys. A further case would need
    /// its own property and a line in RefreshText.
    /// </summary>
    public static string inapp_fail_1
    {
        get;
        private set;
    }

    public static string inapp_fail_2
    {
        get;
        private set;
    }

    public static string inapp_fail_3
    {
        get;
        private set;
    }

    public static string inapp_have_receipt
    {
        get;
        private set;
    }

    public static string inapp_tnk_title
    {
        get;
        private set;
    }

    public static string minigame_score_1
    {
        get;
        private set;
    }

    public static string minigame_score_2
    {
        get;
        private set;
    }

    public static string minigame_reward_1
    {
        get;
        private set;
    }

    public static string android_native_save_message
    {
        get;
        private set;
    }

    public static string supportbox_title
    {
        get;
        private set;
    }

    public static string supportbox_text
    {
        get;
        private set;
    }

    public static string toy_buy_message
    {
        get;
        private set;
    }

    public static string toy_change
    {
        get;
        private set;
    }

    /// <summary>
    /// The status texts share the key prefix "ui_status_", and RefreshText assigns them in the same
    /// order they are declared, from status_rank to status_research_mastery.
    /// </summary>
    public static string status_rank
    {
        get;
        private set;
    }

    public static string status_damage
    {
        get;
        private set;
    }

    public static string status_damage_1
    {
        get;
        private set;
    }

    public static string status_exp
    {
        get;
        private set;
    }

    public static string status_money
    {
        get;
        private set;
    }

    public static string status_damage_default
    {
        get;
        private set;
    }

    public static string status_toy
    {
        get;
        private set;
    }

    public static string status_snack
    {
        get;
        private set;
    }

    public static string status_totem
    {
        get;
        private set;
    }

    public static string status_book
    {
        get;
        private set;
    }

    public static string status_interior
    {
        get;
        private set;
    }

    public static string status_rarecat
    {
        get;
        private set;
    }

    public static string status_research
    {
        get;
        private set;
    }

    public static string status_research_default
    {
        get;
        private set;
    }

    public static string status_research_snack
    {
        get;
        private set;
    }

    public static string status_research_mastery
    {
        get;
        private set;
    }

    /// <summary>
    /// The title and text properties come in pairs for cat, minigame, item and interior, each with
    /// its own key. unlock_new_function_text has a text but no title property of its own.
    /// </summary>
    public static string unlock_new_cat_title
    {
        get;
        private set;
    }

    public static string unlock_new_cat_text
    {
        get;
        private set;
    }

    public static string unlock_new_minigame_title
    {
        get;
        private set;
    }

    public static string unlock_new_minigame_text
    {
        get;
        private set;
    }

    public static string unlock_new_item_title
    {
        get;
        private set;
    }

    public static string unlock_new_item_text
    {
        get;
        private set;
    }

    public static string unlock_new_interior_title
    {
        get;
        private set;
    }

    public static string unlock_new_interior_text
    {
        get;
        private set;
    }

    public static string unlock_new_function_text
    {
        get;
        private set;
    }

    public static string application_quit_message
    {
        get;
        private set;
    }

    public static string application_quit_ok
    {
        get;
        private set;
    }

    public static string application_quit_no
    {
        get;
        private set;
    }

    /// <summary>
    /// This reads every key through StringTableManager.inst.GetCurrentLanguageString and stores
    /// each result in its property, one assignment per property. Nothing is cleared or checked
    /// first, so whatever a lookup returns is stored as is. The steps run in order: if inst were
    /// null, the first line would throw and every property would keep its previous value. If a
    /// later lookup threw, the properties above it would hold new texts and those below would keep
    /// old ones.
    /// </summary>
    public void RefreshText()
    {
        /// 유니티 기본 버튼
        confirm = StringTableManager.inst.GetCurrentLanguageString("ui_confirm");
        // Each line reads StringTableManager.inst again instead of using one local reference, so
        // every key is looked up through whatever inst is at that moment.
        ok = StringTableManager.inst.GetCurrentLanguageString("ui_ok");
        no = StringTableManager.inst.GetCurrentLanguageString("ui_no");
        cancel = StringTableManager.inst.GetCurrentLanguageString("ui_cancel");
        quit = StringTableManager.inst.GetCurrentLanguageString("ui_quit");
        use = StringTableManager.inst.GetCurrentLanguageString("ui_use");
        update = StringTableManager.inst.GetCurrentLanguageString("ui_update");
        active = StringTableManager.inst.GetCurrentLanguageString("ui_active");
        inactive = StringTableManager.inst.GetCurrentLanguageString("ui_inactive");
        save = StringTableManager.inst.GetCurrentLanguageString("ui_save");
        giving_up = StringTableManager.inst.GetCurrentLanguageString("ui_giving_up");
        /// <イベント> 가구
        interior_place = StringTableManager.inst.GetCurrentLanguageString("ui_interior_place");
        interior_remove = StringTableManager.inst.GetCurrentLanguageString("ui_interior_remove");
        interior_meesage_place = StringTableManager.inst.GetCurrentLanguageString("ui_interior_meesage_place");
        interior_message_place_fail = StringTableManager.inst.GetCurrentLanguageString("ui_interior_message_place_fail");
        /// <イベント> 리워드 동영상
        reward_ad_title = StringTableManager.inst.GetCurrentLanguageString("reward_ad_title");
        reward_ad_reward_message= StringTableManager.inst.GetCurrentLanguageString("reward_ad_reward_message");
        /// <イベント> 지도
        area_move = StringTableManager.inst.GetCurrentLanguageString("ui_area_move");
        area_move_camp = StringTableManager.inst.GetCurrentLanguageString("ui_area_move_camp");
        area_move_camp_message = StringTableManager.inst.GetCurrentLanguageString("ui_area_move_camp_message");
        area_new_fuel = StringTableManager.inst.GetCurrentLanguageString("ui_area_new_fuel");
        quest_move_message = StringTableManager.inst.GetCurrentLanguageString("ui_quest_move_message");
        quest_cancel = StringTableManager.inst.GetCurrentLanguageString("ui_quest_cancel");
        book_detail_view_research_count_max = StringTableManager.inst.GetCurrentLanguageString("ui_book_detail_view_research_count_max");
        book_detail_view_research_count = StringTableManager.inst.GetCurrentLanguageString("ui_book_detail_view_research_count");
        book_detail_view_damage = StringTableManager.inst.GetCurrentLanguageString("ui_book_detail_view_damage");
        /// <텍스트> 텍스트
        game_utils_to_buff_string = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_to_buff_string");
        game_utils_to_buff_string_with_research_time = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_to_buff_string_with_research_time");
        game_utils_common = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_common");
        game_utils_uncommon = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_uncommon");
        game_utils_rare = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_rare");
        game_utils_special = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_special");
        game_utils_boss = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_boss");
        game_utils_coin = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_coin");
        game_utils_fur = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_fur");
        game_utils_medal = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_medal");
        game_utils_jelly = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_jelly");
        game_utils_event1= StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_event1");
        game_utils_event2 = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_event2");
        game_utils_event3 = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_event3");
        game_utils_event4 = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_event4");
        game_utils_buff_damage = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_buff_damage");
        game_utils_buff_hpdown = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_buff_hpdown");
        game_utils_buff_research_time = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_buff_research_time");
        game_utils_buff_appear_time = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_buff_appear_time");
        game_utils_buff_expup = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_buff_expup");
        game_utils_buff_coinup = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_buff_coinup");
        game_utils_buff_rarecat_probability = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_buff_rarecat_probability");
        game_utils_buff_animation_up = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_buff_animation_up");
        /// <いろいろ> 리모트 레코드
        remote_record_network_not_connect = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_network_not_connect");
        remote_record_server_dead = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_server_dead");
        remote_record_network_not_connect2 = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_network_not_connect2");
        remote_record_request_internet = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_request_internet");
        remote_record_database_connect_fail = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_database_connect_fail");
        // This is a literal, not a lookup, and it does not call the string table. The text it
        // stores is the same in every language, and its \n escapes split it into five lines. A
        // table entry for this property would not be read here.
        remote_record_google_play_service = "인터넷이 연결되어도 로딩이 시작되지 않는 경우에는\n᛫ 구글플레이 서비스 앱(퍼즐모양의 앱)을\n업데이트 삭제해주시고 다시 업데이트 해주세요.\n᛫ 구글플레이 서비스 앱이 없다면\n다시 설치 해주세요.";
        remote_record_new_version = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_new_version");
        remote_record_new_version_force = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_new_version_force");
        remote_record_invalid_coupon = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_invalid_coupon");
        remote_record_letterbox_fail = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_letterbox_fail");
        remote_record_data_load_success = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_data_load_success");
        remote_record_save_message = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_save_message");
        remote_record_unknown = StringTableManager.inst.GetCurrentLanguageString("ui_remote_record_unknown");

        // These two interior texts are refreshed here, apart from the four at the top, in the same
        // place they are declared.
        interior_warning_big = StringTableManager.inst.GetCurrentLanguageString("ui_interior_warning_big");
        interior_all_bought = StringTableManager.inst.GetCurrentLanguageString("ui_interior_all_bought");

        message_event_end = StringTableManager.inst.GetCurrentLanguageString("ui_message_event_end");
        message_not_have_money = StringTableManager.inst.GetCurrentLanguageString("ui_message_not_have_money");
        message_not_have_money1 = StringTableManager.inst.GetCurrentLanguageString("ui_message_not_have_money1");
        message_not_have_money2 = StringTableManager.inst.GetCurrentLanguageString("ui_message_not_have_money2");
        message_not_have_fur = StringTableManager.inst.GetCurrentLanguageString("ui_message_not_have_fur");
        message_not_have_fertilizer = StringTableManager.inst.GetCurrentLanguageString("ui_message_not_have_fertilizer");
        // message_purchase_message and message_purchase_message2 read two separate keys, so each
        // can hold its own wording.
        message_purchase_message = StringTableManager.inst.GetCurrentLanguageString("ui_message_purchase_message");
        message_purchase_message2 = StringTableManager.inst.GetCurrentLanguageString("ui_message_purchase_message2");
        message_mastery_level_up = StringTableManager.inst.GetCurrentLanguageString("ui_message_mastery_level_up");
        goods_message_not_used_with_camp = StringTableManager.inst.GetCurrentLanguageString("ui_goods_message_not_used_with_camp");
        goods_message_only_camp = StringTableManager.inst.GetCurrentLanguageString("ui_goods_message_only_camp");
        goods_message_use = StringTableManager.inst.GetCurrentLanguageString("ui_goods_message_use");
        goods_message_no_seat = StringTableManager.inst.GetCurrentLanguageString("ui_goods_message_no_seat");
        goods_mesage_no_seat_totem = StringTableManager.inst.GetCurrentLanguageString("ui_goods_mesage_no_seat_totem");
        goods_message_not_find_bosscat = StringTableManager.inst.GetCurrentLanguageString("ui_goods_message_not_find_bosscat");
        goods_message_alert_inactive = StringTableManager.inst.GetCurrentLanguageString("ui_goods_message_alert_inactive");
        goods_message_extend = StringTableManager.inst.GetCurrentLanguageString("ui_goods_message_extend");

        game_utils_tick_to_play_time = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_tick_to_play_time");
        // The hour, hour2, minute and second labels are refreshed together right after
        // game_utils_tick_to_play_time, in the same order they are declared.
        game_utils_hour = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_hour");
        game_utils_hour2 = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_hour2");
        game_utils_minute = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_minute");
        game_utils_second = StringTableManager.inst.GetCurrentLanguageString("ui_game_utils_second");

        time_event = StringTableManager.inst.GetCurrentLanguageString("ui_time_event");
        time_minigame = StringTableManager.inst.GetCurrentLanguageString("ui_time_minigame");
        time_free_jelly = StringTableManager.inst.GetCurrentLanguageString("ui_time_free_jelly");

        // The six gacha texts each read a "ui_gacha_" key, and no key is shared between them.
        gacha_title = StringTableManager.inst.GetCurrentLanguageString("ui_gacha_title");
        gacha_try = StringTableManager.inst.GetCurrentLanguageString("ui_gacha_try");
        gacha_message_interior = StringTableManager.inst.GetCurrentLanguageString("ui_gacha_message_interior");
        gacha_message_totem = StringTableManager.inst.GetCurrentLanguageString("ui_gacha_message_totem");
        gacha_message_etc = StringTableManager.inst.GetCurrentLanguageString("ui_gacha_message_etc");
        gacha_time = StringTableManager.inst.GetCurrentLanguageString("ui_gacha_time");

        // The in-app texts are refreshed in declaration order, from inapp_fail_1 to
        // inapp_tnk_title.
        inapp_fail_1 = StringTableManager.inst.GetCurrentLanguageString("ui_inapp_fail_1");
        inapp_fail_2 = StringTableManager.inst.GetCurrentLanguageString("ui_inapp_fail_2");
        inapp_fail_3 = StringTableManager.inst.GetCurrentLanguageString("ui_inapp_fail_3");
        inapp_have_receipt = StringTableManager.inst.GetCurrentLanguageString("ui_inapp_have_receipt");
        inapp_tnk_title = StringTableManager.inst.GetCurrentLanguageString("ui_inapp_tnk_title");

        minigame_score_1 = StringTableManager.inst.GetCurrentLanguageString("ui_minigame_score_1");
        minigame_score_2 = StringTableManager.inst.GetCurrentLanguageString("ui_minigame_score_2");
        minigame_reward_1 = StringTableManager.inst.GetCurrentLanguageString("ui_minigame_reward_1");

        android_native_save_message = StringTableManager.inst.GetCurrentLanguageString("ui_android_native_save_message");

        supportbox_title = StringTableManager.inst.GetCurrentLanguageString("ui_supportbox_title");
        supportbox_text = StringTableManager.inst.GetCurrentLanguageString("ui_supportbox_text");

        toy_buy_message = StringTableManager.inst.GetCurrentLanguageString("ui_toy_buy_message");
        toy_change = StringTableManager.inst.GetCurrentLanguageString("ui_toy_change");

        /// 스테이터스
        status_rank = StringTableManager.inst.GetCurrentLanguageString("ui_status_rank");
        status_damage = StringTableManager.inst.GetCurrentLanguageString("ui_status_damage");
        status_damage_1 = StringTableManager.inst.GetCurrentLanguageString("ui_status_damage_1");
        status_exp = StringTableManager.inst.GetCurrentLanguageString("ui_status_exp");
        status_money = StringTableManager.inst.GetCurrentLanguageString("ui_status_money");
        status_damage_default = StringTableManager.inst.GetCurrentLanguageString("ui_status_damage_default");
        status_toy = StringTableManager.inst.GetCurrentLanguageString("ui_status_toy");
        status_snack = StringTableManager.inst.GetCurrentLanguageString("ui_status_snack");
        status_totem = StringTableManager.inst.GetCurrentLanguageString("ui_status_totem");
        status_book = StringTableManager.inst.GetCurrentLanguageString("ui_status_book");
        status_interior = StringTableManager.inst.GetCurrentLanguageString("ui_status_interior");
        status_rarecat = StringTableManager.inst.GetCurrentLanguageString("ui_status_rarecat");
        status_research = StringTableManager.inst.GetCurrentLanguageString("ui_status_research");
        status_research_default = StringTableManager.inst.GetCurrentLanguageString("ui_status_research_default");
        status_research_snack = StringTableManager.inst.GetCurrentLanguageString("ui_status_research_snack");
        status_research_mastery = StringTableManager.inst.GetCurrentLanguageString("ui_status_research_mastery");

        // Each title line comes just before its text line, and unlock_new_function_text is last
        // because it has no title.
        unlock_new_cat_title = StringTableManager.inst.GetCurrentLanguageString("ui_unlock_new_cat_title");
        unlock_new_cat_text = StringTableManager.inst.GetCurrentLanguageString("ui_unlock_new_cat_text");
        unlock_new_minigame_title = StringTableManager.inst.GetCurrentLanguageString("ui_unlock_new_minigame_title");
        unlock_new_minigame_text = StringTableManager.inst.GetCurrentLanguageString("ui_unlock_new_minigame_text");
        unlock_new_item_title = StringTableManager.inst.GetCurrentLanguageString("ui_unlock_new_item_title");
        unlock_new_item_text = StringTableManager.inst.GetCurrentLanguageString("ui_unlock_new_item_text");
        unlock_new_interior_title = StringTableManager.inst.GetCurrentLanguageString("ui_unlock_new_interior_title");
        unlock_new_interior_text = StringTableManager.inst.GetCurrentLanguageString("ui_unlock_new_interior_text");
        unlock_new_function_text = StringTableManager.inst.GetCurrentLanguageString("ui_unlock_new_function_text");

        application_quit_message = StringTableManager.inst.GetCurrentLanguageString("ui_application_quit_message");
       // application_quit_ok and application_quit_no read their own keys instead of reusing ok and
       // no from the top. Changing the general button texts leaves these two as they are.
       application_quit_ok = StringTableManager.inst.GetCurrentLanguageString("ui_application_quit_ok");
      application_quit_no = StringTableManager.inst.GetCurrentLanguageString("ui_application_quit_no");
    }
}
