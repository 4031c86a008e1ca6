// The program's own types that Module1 points at: it only passes their addresses on, so each is an
// empty struct here, and TA_STATUS holds the one status that the table routines return.
namespace ISO20022
{
	internal struct CBetalpost
	{
	}
}

internal struct IBlockLogger
{
}

internal struct CTabellRutiner
{
}

internal enum TA_STATUS
{
	TableErr_None
}
