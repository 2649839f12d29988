/*
 * Declares an empty class whose sole member is a do-nothing constructor.
 */
using UnityEngine;
using PelviRio;
  
namespace Garvibex{
	public class YeSDKHelper {

		public YeSDKHelper(){}

		}
		
}
