/*
 * Holds two run-region lists, both set up together by RunLists.InitPair.
 */
namespace A {
internal class RegionListPair {
    public LUE First;
    public LUE Second;

    public RegionListPair() {
    }
}
}
