/*
 * Sets up the StrangeIoC MVCS context for the app. mapBindings binds each event to the command
 * class that the command binder creates and runs when that event is dispatched. It also binds each
 * view type to the mediator that the mediation binder attaches to the view's GameObject when the
 * view registers with the context. ContextEvent.START is bound to NetworkInitCommand, so that
 * command runs when the context starts up. Each panel is opened by dispatching its UIEvent.SHOW_*
 * event, whose command does the showing.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;

/// <summary>
/// 应用上下文: 事件 -> 命令, 视图 -> 中介
/// </summary>
public class MainContext : MVCSContext
{
	/// <summary>
	/// The view is the MonoBehaviour the context is rooted on. The base constructor starts the
	/// context, and that startup calls mapBindings.
	/// </summary>
	public MainContext(MonoBehaviour view) : base(view)
	{
	}

	protected override void mapBindings()
	{
		// Every dispatch of an event creates a new instance of the bound command and runs it. An
		// event with no binding here runs no command.
		commandBinder.Bind(ContextEvent.START).To<NetworkInitCommand>();
		commandBinder.Bind(AppEvent.APP_INIT).To<AppInitCommand>();
		// Each SHOW_* event maps to one show command. The names must match the UIEvent constants
		// as written, so SHOW_AVATER_CHOICE_PANEL leads to ShowAvatarChoicePanelCommand and
		// SHOW_SKIN_CHARACTER_PANEL leads to ShowCharacterPanelCommand.
		commandBinder.Bind(UIEvent.SHOW_LOGIN_PANEL).To<ShowLoginPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_VERSION_PANEL).To<ShowVersionPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_MAIN_PANEL).To<ShowMainPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_PINCH_PANEL).To<ShowPinchPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_MOE_PHOTO_PANEL).To<ShowMoePhotoPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_FRIEND_PANEL).To<ShowFriendPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_OPTION_PANEL).To<ShowOptionPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_SAVE_SHARE_PANEL).To<ShowSaveSharePanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_PHOTO_EDIT_PANEL).To<ShowPhotoEditPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_ANIMATION_PANEL).To<ShowAnimationPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_ANIMATION_SHARE_PANEL).To<ShowAnimationSharePanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_AR_PANEL).To<ShowARPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_AVATER_CHOICE_PANEL).To<ShowAvatarChoicePanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_SKIN_LIBRARY_PANEL).To<ShowSkinLibraryPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_SKIN_CHARACTER_PANEL).To<ShowCharacterPanelCommand>();
		commandBinder.Bind(UIEvent.SHOW_EXTRA_AR_PANEL).To<ShowExtraARPanelCommand>();

		// A mediator is created only for views registered under a type bound here. It is injected
		// with its view, so panel logic lives in the mediator while the view holds the UI objects.
		// Some bound views, such as the phone login and registration panels, have no SHOW_*
		// command above and are reached from other panels.
		mediationBinder.Bind<LoginPanelView>().To<LoginPanelMediator>();
		mediationBinder.Bind<PhoneLoginPanelView>().To<PhoneLoginPanelMediator>();
		mediationBinder.Bind<PhoneRegPanelView>().To<PhoneRegPanelMediator>();
		mediationBinder.Bind<VersionView>().To<VersionMediator>();
		mediationBinder.Bind<MainPanelView>().To<MainPanelMediator>();
		mediationBinder.Bind<SetupPanelView>().To<SetupPanelMediator>();
		mediationBinder.Bind<ModifyNameView>().To<ModifyNameMediator>();
		mediationBinder.Bind<BindPhoneView>().To<BindPhoneMediator>();
		mediationBinder.Bind<SkinLibraryView>().To<SkinLibraryMediator>();
		mediationBinder.Bind<FriendListPanelView>().To<FriendListPanelMediator>();
		mediationBinder.Bind<FriendAddPanelView>().To<FriendAddPanelMediator>();
		mediationBinder.Bind<PinchPanelView>().To<PinchPanelMediator>();
		mediationBinder.Bind<FaceDetectorView>().To<FaceDetectorMediator>();
		mediationBinder.Bind<MoePhotoView>().To<MoePhotoMediator>();
		mediationBinder.Bind<MoePhotoPhotoView>().To<MoePhotoPhotoMediator>();
		mediationBinder.Bind<PhotoEditView>().To<PhotoEditMediator>();
		mediationBinder.Bind<SaveShareView>().To<SaveShareMediator>();
		mediationBinder.Bind<AnimationView>().To<AnimationMediator>();
		mediationBinder.Bind<AnimationShareView>().To<AnimationShareMediator>();
		mediationBinder.Bind<ARView>().To<ARMediator>();
		mediationBinder.Bind<ExtraARView>().To<ExtraARMediator>();
		mediationBinder.Bind<AvatarChoiceView>().To<AvatarChoiceMediator>();
		mediationBinder.Bind<CharacterView>().To<CharacterMediator>();
	}
}
