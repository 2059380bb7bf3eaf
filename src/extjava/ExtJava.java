import java.io.File;
import java.io.FileInputStream;
import java.io.FileOutputStream;
import java.io.IOException;
import java.io.OutputStream;
import java.util.zip.ZipEntry;
import java.util.zip.ZipInputStream;

/**
 * Unpacks the obfuscated JAR into the project's classes folder:
 * java -jar extjava.jar JAR FOLDER
 * A failure ends with its stack trace on stderr, which the build reads as an error.
 */
public class ExtJava {
	public static void main(String[] args) throws IOException {
		ZipInputStream in = new ZipInputStream(new FileInputStream(args[0]));
		byte[] buf = new byte[8192];
		for (ZipEntry entry; (entry = in.getNextEntry()) != null; ) {
			File file = new File(args[1], entry.getName());
			if (entry.isDirectory()) {
				file.mkdirs();
				continue;
			}
			file.getParentFile().mkdirs();
			OutputStream out = new FileOutputStream(file);
			for (int n; (n = in.read(buf)) > 0; ) {
				out.write(buf, 0, n);
			}
			out.close();
		}
		in.close();
	}
}
