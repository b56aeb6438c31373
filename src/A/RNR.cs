namespace A {
    public interface RNR {
        NNR I(ONR context, int keySize, int macSize);
    }
}
