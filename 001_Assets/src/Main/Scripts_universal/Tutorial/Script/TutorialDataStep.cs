/// <summary>Older names of tutorial steps: the first battle's third step.</summary>
public static class TutorialDataStep
{
	public const TutorialStep Battle_01_3 = TutorialStep.State_01_003;
}
