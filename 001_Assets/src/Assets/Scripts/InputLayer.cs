// Named layers of InputLayers
public static class InputLayer {
    public const int Battle = 0;
}
