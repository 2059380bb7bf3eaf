/*
 * Stand-in for the DoJa class library's java.lang (see com/nttdocomo/ui/IApplication.java).
 */
package java.lang;

public class Object {
}
