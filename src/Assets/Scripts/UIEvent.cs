/*
 * Defines string constants that name requests to show each UI panel. Each value is the same text
 * as its constant's name, so the strings can work as unique keys in a string-keyed table such as
 * NotificationManager's.
 */
using UnityEngine;

public class UIEvent {
    /// <summary>
    /// Keep the values distinct: a string-keyed table holds one entry per key, so two constants
    /// with equal text would share one listener.
    /// </summary>
    public const string SHOW_LOGIN_PANEL = "SHOW_LOGIN_PANEL";
    public const string SHOW_MAIN_PANEL = "SHOW_MAIN_PANEL";
    public const string SHOW_PINCH_PANEL = "SHOW_PINCH_PANEL";
    public const string SHOW_MOE_PHOTO_PANEL = "SHOW_MOE_PHOTO_PANEL";
    public const string SHOW_FRIEND_PANEL = "SHOW_FRIEND_PANEL";
    public const string SHOW_OPTION_PANEL = "SHOW_OPTION_PANEL";
    public const string SHOW_SAVE_SHARE_PANEL = "SHOW_SAVE_SHARE_PANEL";
    public const string SHOW_PHOTO_EDIT_PANEL = "SHOW_PHOTO_EDIT_PANEL";
    public const string SHOW_ANIMATION_PANEL = "SHOW_ANIMATION_PANEL";
    public const string SHOW_ANIMATION_SHARE_PANEL = "SHOW_ANIMATION_SHARE_PANEL";
    public const string SHOW_AR_PANEL = "SHOW_AR_PANEL";
    public const string SHOW_AVATER_CHOICE_PANEL = "SHOW_AVATER_CHOICE_PANEL";
    public const string SHOW_VERSION_PANEL = "SHOW_VERSION_PANEL";
    public const string SHOW_SKIN_LIBRARY_PANEL = "SHOW_SKIN_LIBRARY_PANEL";
    public const string SHOW_SKIN_CHARACTER_PANEL = "SHOW_SKIN_CHARACTER_PANEL";
    public const string SHOW_EXTRA_AR_PANEL = "SHOW_EXTRA_AR_PANEL";
}
