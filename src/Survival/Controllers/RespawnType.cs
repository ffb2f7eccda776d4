/*
 * Respawn options. None is the default zero value.
 */
using Survival.Models;

using UnityEngine;

namespace Survival.Controllers
{
	public enum RespawnType
	{
	    None,
	    NewGame,
	    Video,
	    Dublon
	}
}
