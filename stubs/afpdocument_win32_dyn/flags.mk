# The document library links libzip (package libzip-dev); the licence library is the same library under its own name.
LDLIBS_afpdocument_win32_dyn := -lzip -lm
EXTRA_LIBS += out/libafplicense_win32_dyn.so
out/libafplicense%.so: out/libafpdocument%.so
	cp $< $@
