namespace lnrgame
{
    /// <summary>Called when a stage's purchase animation has finished.</summary>
    public delegate void AnimFinishAction();

    /// <summary>Called after a stage's purchase animation with the stage's UI order index.</summary>
    public delegate void AnimFinishIndicator(int uiOrderIndex);
}
