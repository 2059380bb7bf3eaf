/*
 * Stand-in for the DoJa class library (the ClassPath setting): only what a small i-appli,
 * javac's -bootclasspath and ProGuard need. It runs nothing.
 */
package com.nttdocomo.ui;

public abstract class IApplication {
	public abstract void start();

	public final void terminate() {
	}
}
