/*
 * Defines an empty class holding only a do-nothing parameterless constructor.
 */
using UnityEngine;
using PelviRio;
  
namespace Garvibex{
	public class YISDKHelper {

		public YISDKHelper(){}

	}
		
}
