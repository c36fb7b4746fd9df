/*
 * Serializable drop requirements: a stage level, a stage index and a game round, which defaults to
 * 1.
 */
using System;

namespace Solvenex
{
	[Serializable]
	public class DropConditions
	{
		public StageLevel stageLevel;
		public int stageIndex;
		public int gameRound = 1;
	}
}
