/*
 * Checks the PP4J preprocessor end to end. Process writes the lines to A.java in a fresh temporary
 * folder, runs DoParse and then DoWrite, and returns the lines of out.java. Any
 * InvalidSyntaxException message comes back through error. In the output, directive lines read
 * "//#...", lines of branches not taken are commented out, and defined names outside #define lines
 * are replaced by their values.
 */
using System;
using System.IO;
using Xunit;

namespace com.ZensaRo.DoJaBuilder2.Tests
{
	public class PP4JTest
	{
		private static readonly string[] SOURCE = {
			"#define DEBUG",
			"#define LEVEL true",
			"#define NAME \"hello\"",
			"class A {",
			"#if DEBUG && LEVEL",
			"  String s = NAME;",
			"#if !(FOO || BAR)",
			"  int x;",
			"#elif DEBUG",
			"  int y;",
			"#else",
			"  int z;",
			"#endif",
			"#elif ( DEBUG )",
			"#if DEBUG",
			"  int no1;",
			"#endif",
			"#else",
			"  int no2;",
			"#endif",
			"#if (FOO || (DEBUG && !BAR)) && FOO != BAR",
			"  int no3;",
			"#elif !FOO",
			"  int yes;",
			"#endif",
			"}"};

		/// <summary>
		/// DEBUG and LEVEL hold, so the outer #if is taken, and !(FOO || BAR) keeps x. The #elif (
		/// DEBUG ) branch is skipped, so no1 is commented even though its own #if DEBUG holds. At
		/// the end, DEBUG &amp;&amp; !BAR is true but FOO != BAR is false, so no3 is dropped and
		/// #elif !FOO keeps yes.
		/// </summary>
		private static readonly string[] EXPECTED = {
			"//#define DEBUG",
			"//#define LEVEL true",
			"//#define NAME \"hello\"",
			"class A {",
			"//#if DEBUG && true",
			"  String s = \"hello\";",
			"//#if !(FOO || BAR)",
			"  int x;",
			"//#elif DEBUG",
			"//  int y;",
			"//#else",
			"//  int z;",
			"//#endif",
			"//#elif ( DEBUG )",
			"//#if DEBUG",
			"//  int no1;",
			"//#endif",
			"//#else",
			"//  int no2;",
			"//#endif",
			"//#if (FOO || (DEBUG && !BAR)) && FOO != BAR",
			"//  int no3;",
			"//#elif !FOO",
			"  int yes;",
			"//#endif",
			"}"};

		private static string[] Process(string[] lines, bool isUseCommentSyntax, out string error)
		{
			// A new folder per call keeps each test's files apart.
			string dir = Path.Combine(Path.GetTempPath(), "PP4JTest", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(Path.Combine(dir, "A.java"), lines);
			PP4J.PP4J pp4j = new PP4J.PP4J();
			pp4j.IsUseCommentSyntax = isUseCommentSyntax;
			error = null;
			// As the build does: what was read is written even when the parse fails.
			try{
				pp4j.DoParse(Path.Combine(dir, "A.java"));
			}
			catch(PP4J.InvalidSyntaxException e){
				error = e.Message;
			}
			pp4j.DoWrite(Path.Combine(dir, "out.java"));
			return File.ReadAllLines(Path.Combine(dir, "out.java"));
		}

		[Fact]
		public void KeepsTheAcceptedBranchesInBothSyntaxes()
		{
			string error;
			Assert.Equal(EXPECTED, Process(SOURCE, false, out error));
			Assert.Null(error);

			// "//#" directives; other comment lines stay text.
			string[] commented = Array.ConvertAll(SOURCE, l => l.StartsWith("#") ? "//" + l : l);
			// A "// #if" with a space, inside a code line, is not a directive, so that line must
			// come out unchanged.
			commented[3] = "class A { // #if NOT_A_DIRECTIVE";
			string[] expected = (string[])EXPECTED.Clone();
			expected[3] = commented[3];
			Assert.Equal(expected, Process(commented, true, out error));
			Assert.Null(error);
		}

		[Fact]
		public void ReplacesOnlyWholeNames()
		{
			string error;
			// MAXIMUM keeps its name because only whole names are replaced, MODEL is not taken for
			// MODE, and CUR's "$0" is inserted as it stands.
			Assert.Equal(
				new string[]{"//#define MAX 10", "//#define MODEL", "//#define MODE DEBUG", "//#define CUR \"$0\"",
					"int MAXIMUM = 10;", "//#if MODEL", "String s = \"$0\";", "//#endif"},
				Process(new string[]{"#define MAX 10", "#define MODEL", "#define MODE DEBUG", "#define CUR \"$0\"",
					"int MAXIMUM = MAX;", "#if MODEL", "String s = CUR;", "#endif"}, false, out error));
			Assert.Null(error);

			// A symbol named like a keyword leaves the directive's keyword as it is.
			Assert.Equal(new string[]{"//#define elif true", "//#if A", "//#elif true", "int b;", "//#endif"},
				Process(new string[]{"#define elif true", "#if A", "#elif elif", "int b;", "#endif"}, false, out error));
			Assert.Null(error);
		}

		[Fact]
		public void ReportsSyntaxErrorsWithTheirLineAndWritesWhatWasRead()
		{
			string error;
			// The parse stops at the failing line: the output holds the lines before it and none
			// after.
			string[] written = Process(new string[]{"class A {", "#if A &&", "}"}, false, out error);
			Assert.Equal("構文が終了していません : Line 2", error);
			Assert.Equal(new string[]{"class A {"}, written);

			Process(new string[]{"#if A B", "#endif"}, false, out error);
			Assert.Equal("構文が不正です : Line 1", error);

			Process(new string[]{"#if A == == B", "#endif"}, false, out error);
			Assert.Equal("演算子が重なっています : Line 1", error);

			written = Process(new string[]{"class A {", "#endif", "}"}, false, out error);
			Assert.Equal("#endif に対応する #if がありません : Line 2", error);
			Assert.Equal(new string[]{"class A {"}, written);

			// A missing #endif is reported at the last line, and int a; comes out commented since
			// A is undefined.
			written = Process(new string[]{"#if A", "int a;"}, false, out error);
			Assert.Equal("#endif がありません : Line 2", error);
			Assert.Equal(new string[]{"//#if A", "//int a;"}, written);
		}
	}
}
