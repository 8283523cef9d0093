/*
 * Runs as a strange EventCommand that binds the five model interfaces to concrete classes as
 * singletons and then dispatches "APP_INIT". The bindings come first, so anything reacting to that
 * event can inject the models.
 */
using UnityEngine;
using strange.extensions.dispatcher.api;
using strange.extensions.command.impl;

public class NetworkInitCommand : EventCommand	
{
	public override void Execute()
	{
		Debug.Log("NetworkInitCommand->Execute");
		
		injectionBinder.Bind<IUserModel>().To<UserModel>().ToSingleton();
		injectionBinder.Bind<ISkinModel>().To<SkinModel>().ToSingleton();
		injectionBinder.Bind<ICardModel>().To<CardModel>().ToSingleton();
		injectionBinder.Bind<IFriendModel>().To<FriendModel>().ToSingleton();
		injectionBinder.Bind<ICountModel>().To<CountModel>().ToSingleton();
		
		dispatcher.Dispatch("APP_INIT");
	}	
}
