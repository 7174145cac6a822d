/*
 * Serializable holder of a Jobs string list, which starts out empty.
 */
using System;
using System.Collections.Generic;

namespace Scripts.Services.Jobs.Models
{
	[Serializable]
	public class InProgressJobsModel
	{
		public List<string> Jobs = new List<string> ();
	}
}
