// Calls the module as the program does: objects from ObjectNew, a list appended to another, a BSTR
// copied, and the checked arithmetic and HRESULT helpers.
using System;
using ATL;

// The 28-byte blocks are zeroed so the head at 4, the tail at 8 and the count at 12 all start at
// 0, which bcf reads as an empty list.
unsafe
{
	kb* payments = (kb*)Module1.memset(Module1.ObjectNew(28), 0, 28);
	kb* more = (kb*)Module1.memset(Module1.ObjectNew(28), 0, 28);
	foreach (uint amount in new uint[] { 100, 250, 75 })
	{
		// foreach's loop variable is read-only and its address cannot be taken, so each amount
		// goes into a local first.
		uint value = amount;
		Module1.bcf(more, &value);
	}
	Module1.ListAddTailList(payments, more);
	Console.Write("list:");
	// Walks from the head at offset 4 along each node's next pointer at node[0], printing the
	// element at node[2].
	for (int* node = (int*)*(int*)((nint)payments + 4); node != null; node = (int*)node[0])
	{
		Console.Write($" {(uint)node[2]}");
	}
	Console.WriteLine($" (count {*(int*)((nint)payments + 12)})");

	CComBSTR* name = (CComBSTR*)Module1.ObjectNew(4);
	// fixed pins the managed string while its bytes are copied; 18 bytes is the nine UTF-16
	// characters with no terminator, and SysAllocStringByteLen adds the 2-byte null.
	fixed (char* text = "Betalning")
	{
		*(int*)name = (int)Module1.SysAllocStringByteLen(text, 18);
	}
	CComBSTR* copy = Module1.BstrCopyConstruct((CComBSTR*)Module1.ObjectNew(4), name);
	char* copied = (char*)*(int*)copy;
	Console.WriteLine($"bstr copy: \"{new string(copied)}\", {Module1.SysStringByteLen(copied)} bytes, at 0x{(nint)copied:X}");

	uint sum = 0;
	// 0xFFFFFFF0 + 0x20 needs 33 bits, so AtlAdd returns an error code and leaves sum at 0; the
	// next call fits and stores 42.
	Console.WriteLine($"AtlAdd(0xFFFFFFF0, 0x20): 0x{Module1.AtlAdd(&sum, 0xFFFFFFF0, 0x20):X8}, result {sum}");
	Console.WriteLine($"AtlAdd(40, 2): 0x{Module1.AtlAdd(&sum, 40, 2):X8}, result {sum}");
	Console.WriteLine($"HRESULT_FROM_WIN32(5): 0x{Module1.HRESULT_FROM_WIN32(5):X8}");
}
