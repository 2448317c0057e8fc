/*
 * Ordered steps: STEP_V2_1 is 0, STEP_V2_2 is 1, and STEP_V2_DONE is 2.
 */
namespace IXSARIA {
public enum EFtueStep {
	STEP_V2_1,
	STEP_V2_2,
	STEP_V2_DONE
}
}
