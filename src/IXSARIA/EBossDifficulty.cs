/*
 * Four boss difficulty levels, from SuperEasy as 0 up to Hard as 3.
 */
namespace IXSARIA {

public enum EBossDifficulty {
	SuperEasy,
	Easy,
	Medium,
	Hard
};

}
