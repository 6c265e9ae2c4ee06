/*
 * Holds one byte array, read and replaced through property B.
 */
namespace A {
  internal class JCF {
    private byte[] data;

    public JCF() {}

    public byte[] B {get {return this.data;} set {this.data=value;}}
  }
}
