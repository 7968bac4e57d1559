// Stand-in for the ShortGuid helper: a Guid written as 22 URL-safe base64 characters.
using System;

public struct ShortGuid {
	private readonly Guid guid;

	private ShortGuid(Guid guid) {
		this.guid = guid;
	}

	public static ShortGuid NewGuid() {
		return new ShortGuid(Guid.NewGuid());
	}

	public override string ToString() {
		return Convert.ToBase64String(guid.ToByteArray()).Replace("/", "_").Replace("+", "-").Substring(0, 22);
	}
}
