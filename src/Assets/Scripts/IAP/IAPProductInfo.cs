/*
 * Serializable data record for one product: its id, a count and two flags.
 */
using System;

namespace Assets.Scripts.IAP
{
	[Serializable]
	public class IAPProductInfo
	{
		public string ProductId;
		public bool IsAdvice;
		public int Count;
		public bool IsVideo;
	}
}
