public static class InputLayer {
    public const int Battle = 0;
}
