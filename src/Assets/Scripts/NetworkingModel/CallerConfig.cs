/*
 * Holds the server base URLs as compile-time constants; the service, head and version paths sit
 * under the gateway or CDN hosts.
 */
using UnityEngine;
 
public class CallerConfig
{
	//网关地址
	public const string GATEWAY = "http://www.photoapp.example/";
	public const string CDN_GATEWAY = "http://cdn.photoapp.example/";
	public const string SERVICE_PATH = "http://www.photoapp.example/moe/index.php/";
	public const string HEAD_PATH = "http://www.photoapp.example/moe/uploads/face/";
	public const string VERSION_PATH = "http://cdn.photoapp.example/moe/version/";
}
